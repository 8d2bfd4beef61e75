/*
 * Builds an HTML mail message addressed to the single recipient given to the constructor, with the
 * sender read from EmailConfigReader, normal priority and UTF-8 subject encoding; subject and body
 * are not set here.
 */
using System.Text;
using System.Net.Mail;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    public class EmailHtmlMessageBuilder : IEmailMessageBuilder
    {
        private string _to;

        public EmailHtmlMessageBuilder(string to)
        {
            this._to = to;
        }

        #region IEmailMessageBuilder Members

        public System.Net.Mail.MailMessage BuildMessage()
        {
            MailMessage message = new MailMessage() 
            {
                From = new MailAddress(EmailConfigReader.Instance.ReadFrom()),
                To = {new MailAddress(this._to)},
                IsBodyHtml = true,
                Priority = MailPriority.Normal,
                SubjectEncoding = Encoding.UTF8
            };

            return message;
        }

        #endregion
    }
}
