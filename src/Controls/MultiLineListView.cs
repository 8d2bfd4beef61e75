/*
 * A ListView that renders as a block with its set width and normal white-space, so its contents
 * wrap across lines.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenPhotoAlbum.Controls
{
    public class MultiLineListView : ListView
    {
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);

            this.Style[HtmlTextWriterStyle.Display] = "block";
            // The width is copied as its Unit text, for example 300px.
            this.Style[HtmlTextWriterStyle.Width] = this.Width.ToString();
            this.Style[HtmlTextWriterStyle.WhiteSpace] = "normal";
        }
    }
}
