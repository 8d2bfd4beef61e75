/*
 * Abstract web control that renders a titled list: a header div of class listTitle holding
 * HeaderText, then each entry of Items as a linked thumbnail image, then an empty footer hook.
 * Subclasses can override any of the three render steps.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenPhotoAlbum.Controls
{
    public abstract class ListView : WebControl
    {
        public ListView()
            : base()
        {
            // Items starts empty so RenderContents can loop before any entries are added.
            this.Items = new List<ListViewItem>();
        }

        public string HeaderText { get; set; }
        public List<ListViewItem> Items { get; set; }

        private Unit _width { get; set; }
        /// <summary>
        /// Width is kept in this private property instead of being passed to the base WebControl
        /// implementation.
        /// </summary>
        public override Unit Width { get { return _width; } set { _width = value; } }

        protected override void RenderContents(HtmlTextWriter output)
        {
            this.RenderHeader(output);
            foreach (ListViewItem item in Items)
            {
                this.RenderItem(output, item);
            }
            this.RenderFooter(output);
        }

        protected virtual void RenderHeader(HtmlTextWriter output)
        {
            output.AddAttribute(HtmlTextWriterAttribute.Class, "listTitle");
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.Write(HeaderText);
            output.RenderEndTag();
        }

        protected virtual void RenderItem(HtmlTextWriter output, ListViewItem item)
        {
            output.AddAttribute(HtmlTextWriterAttribute.Href, item.linkUrl);
            output.RenderBeginTag(HtmlTextWriterTag.A);
            // Attributes are queued before RenderBeginTag because the writer applies them to the
            // next tag it begins.
            output.AddAttribute(HtmlTextWriterAttribute.Src, item.thumbnailUrl);
            output.AddAttribute(HtmlTextWriterAttribute.Alt, item.name);
            output.RenderBeginTag(HtmlTextWriterTag.Img);
            output.RenderEndTag();
            output.RenderEndTag();
            output.Write(" ");
        }

        protected virtual void RenderFooter(HtmlTextWriter output)
        {
        }
    }
}
