/*
 * A LinkButton subtype with no added members; AlbumCommandLinkButton derives from it.
 */
using System.Web.UI.WebControls;

namespace OpenPhotoAlbum.Controls
{
    public class AlbumLinkButton : LinkButton
    {
    }
}
