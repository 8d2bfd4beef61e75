/*
 * Renders the list as an inline element whose items never wrap, by setting styles before
 * rendering.
 */
using System;
using System.Web.UI;

namespace OpenPhotoAlbum.Controls
{
    public class SingleLineListView : ListView
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Style[HtmlTextWriterStyle.Display] = "inline";
            Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
        }
    }
}
