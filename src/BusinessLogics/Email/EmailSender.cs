/*
 * Assembles a mail from a message builder, a content builder and an SMTP client builder, and sends
 * it. A send failure is rethrown as FailedToSendEmailException, and both client and message are
 * disposed whether or not the send succeeds.
 */
using System;
using System.Net.Mail;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    public static class EmailSender
    {
        public static void Send(IEmailContentBuilder contentBuilder, IEmailMessageBuilder messageBuilder, IEmailSmtpClientBuilder smtpClientBuilder)
        {
            MailMessage message = messageBuilder.BuildMessage();
            message.Subject = contentBuilder.BuildSubject();
            message.Body = contentBuilder.BuildBody();
            SmtpClient smtp = smtpClientBuilder.BuildSmtpClient();

            try
            {
                smtp.Send(message);
            }
            catch (Exception ex)
            {
                // The caught exception becomes the inner exception, so the underlying cause is
                // still available.
                throw new FailedToSendEmailException(ex);
            }
            finally
            {
                smtp.Dispose();
                message.Dispose();
            }
        }
    }
}
