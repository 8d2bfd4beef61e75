/*
 * Supplies the subject and body of the password-recovery email for one RecoveringRequest. The
 * subject is a fixed resource string. The body fills the resource template with the application
 * name as {0}, the full recovery URL built from the request's RecoveringKey as {1} and the admin
 * address as {2}.
 */
using System.Globalization;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    public class EmailPasswordRecoveryContentBuilders : IEmailContentBuilder
    {
        private RecoveringRequest _request;

        public EmailPasswordRecoveryContentBuilders(RecoveringRequest request)
        {
            _request = request;
        }

        #region IEmailContentBuilder Members

        public string BuildSubject()
        {
            return Resources.Strings.Email_PasswordRecovery_Subject;
        }

        public string BuildBody()
        {
            string link = Links.ToFullPath(UrlContext.BuildPasswordRecoveryUrl(_request.RecoveringKey));

            string mailBody = string.Format(CultureInfo.CurrentCulture,
                    Resources.Strings.Email_PasswordRecovery_Content,
                    AlbumPage.ApplicationName,
                    link,
                    EmailConfigReader.Instance.ReadAdminEmail());

            return mailBody;
        }

        #endregion
    }
}
