/*
 * A link button that renders its normal markup between square brackets, such as [text].
 */
using System.Web.UI;

namespace OpenPhotoAlbum.Controls
{
    public class AlbumCommandLinkButton : AlbumLinkButton
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write('[');
            base.Render(writer);
            writer.Write(']');
        }        
    }
}
