using System.Net.Mail;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    /// <summary>
    /// SmtpClientの生成を行うインターフェース
    /// </summary>
    public interface IEmailSmtpClientBuilder
    {
        /// <summary>
        /// SmtpClientの生成を行う
        /// </summary>
        /// <returns>SmtpClient</returns>
        SmtpClient BuildSmtpClient();
    }
}
