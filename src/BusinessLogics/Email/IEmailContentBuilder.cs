using System.Net.Mail;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    /// <summary>
    /// Eメールの件名・本文を生成するインターフェース
    /// </summary>
    public interface IEmailContentBuilder
    {
        /// <summary>
        /// Eメールの件名生成を行う。
        /// </summary>
        /// <returns>Eメールの件名</returns>
        string BuildSubject();

        /// <summary>
        /// Eメールの本文生成を行う。
        /// </summary>
        /// <returns>Eメールの本文</returns>
        string BuildBody();
    }
}
