/*
 * An AJAX Control Toolkit extender that attaches the embedded TooltipBehavior script to any
 * WebControl. It passes its tooltip text, position and parent element id to that client behavior.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

[assembly: WebResource("OpenPhotoAlbum.Controls.TooltipBehavior.js", "text/javascript")]

namespace OpenPhotoAlbum.Controls
{
    [TargetControlType(typeof(WebControl))]
    [ClientScriptResource("OpenPhotoAlbum.Controls.TooltipBehavior", "OpenPhotoAlbum.Controls.TooltipBehavior.js")]
    public class TooltipExtender : ExtenderControlBase
    {
        public TooltipExtender() : base()
        {
            // The position defaults to Bottom when the markup does not set it.
            this.Position = TooltipPosition.Bottom;
        }

        [ExtenderControlProperty]
        public string Text { get; set; }

        [ExtenderControlProperty]
        public TooltipPosition Position { get; set; }

        [ExtenderControlProperty]
        public string ParentElementId { get; set; }
    }
}
