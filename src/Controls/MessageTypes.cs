namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// Message.MessageType プロパティに設定可能な値の一覧。
    /// </summary>
    public class MessageTypes
    {
        /// <summary>
        /// 失敗アラート。
        /// </summary>
        public const string FailMessage = "f";

        /// <summary>
        /// 成功アラート。
        /// </summary>
        public const string SuccessMessage = "s";
    }
}
