namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// バディアイコン画像コントロールクラス。
    /// </summary>
    public class BuddyIcon : System.Web.UI.WebControls.Image
    {
    }
}
