using System.Net.Mail;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    /// <summary>
    /// Eメールメッセージの生成を行うインターフェース
    /// </summary>
    public interface IEmailMessageBuilder
    {
        /// <summary>
        /// Eメールメッセージの生成を行う
        /// </summary>
        /// <returns>Eメールメッセージ</returns>
        MailMessage BuildMessage();
    }
}
