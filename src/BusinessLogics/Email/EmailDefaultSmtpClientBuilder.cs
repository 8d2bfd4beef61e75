/*
 * Builds an SmtpClient for network delivery whose host, port, SSL flag, user name and password are
 * all read from EmailConfigReader each time it is called.
 */
using System.Net;
using System.Net.Mail;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    public class EmailDefaultSmtpClientBuilder : IEmailSmtpClientBuilder
    {
        public SmtpClient BuildSmtpClient()
        {
            SmtpClient client = new SmtpClient();
            client.Host = EmailConfigReader.Instance.ReadSmtpServerAddress();
            client.Port = EmailConfigReader.Instance.ReadSmtpServerPort();
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            client.EnableSsl = EmailConfigReader.Instance.ReadEnableSsl();

            // Setting explicit credentials makes the client log in as the configured account
            // instead of using default credentials.
            NetworkCredential credentials = new NetworkCredential(
                EmailConfigReader.Instance.ReadUserName(),
                EmailConfigReader.Instance.ReadPassword()
            );

            client.Credentials = credentials;

            return client;
        }
    }
}
