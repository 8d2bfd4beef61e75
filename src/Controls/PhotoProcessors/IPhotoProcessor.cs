namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    /// <summary>
    /// 写真加工インターフェース
    /// </summary>
    public interface IPhotoProcessor
    {
        /// <summary>
        /// 写真を加工する
        /// </summary>
        /// <param name="input">入力画像</param>
        /// <returns>加工後の写真</returns>
        byte[] Process(byte[] input);
    }
}
