/*
 * A Panel that adds display:none to its inline style during initialization, so every tab panel
 * renders hidden unless its display style is changed afterwards.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using System.Security.Permissions;


namespace OpenPhotoAlbum.Controls
{
    public class TabPanel : Panel
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.Style.Add(HtmlTextWriterStyle.Display, "none");
        }
    }
}
