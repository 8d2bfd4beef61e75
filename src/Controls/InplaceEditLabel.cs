/*
 * Server control that renders as a span and is driven by the embedded InplaceEditLabel.js client
 * script, which the assembly attribute and ClientScriptResource register. Each property marked as
 * an extender property is passed to the client component. These cover the label text, the editing
 * state, multi-line mode, three context values, a tooltip behavior id and the localized Save and
 * Cancel captions. OnClientTextChanged names a client handler for the text-changed event.
 */
using System.Web.UI;
using System;
using AjaxControlToolkit;
using OpenPhotoAlbum;
using System.Web.UI.HtmlControls;

[assembly: WebResource("OpenPhotoAlbum.Controls.InplaceEditLabel.js", "text/javascript")]

namespace OpenPhotoAlbum.Controls
{
    [ClientScriptResource("OpenPhotoAlbum.Controls.InplaceEditLabel", "OpenPhotoAlbum.Controls.InplaceEditLabel.js")]
    public class InplaceEditLabel : ScriptControlBase
    {
        /// <summary>
        /// Sets the span tag and gives the text, context values and flags defaults of empty strings
        /// and false, so the client receives these defaults when markup leaves the properties
        /// unset.
        /// </summary>
        public InplaceEditLabel(): base(HtmlTextWriterTag.Span)
        {
            this.Text = String.Empty;
            this.IsEditing = false;
            this.OnClientTextChanged = String.Empty;
            this.ContextData1 = String.Empty;
            this.ContextData2 = String.Empty;
            this.IsMultiLine = false;
        }

        [ExtenderControlProperty]
        public string Text
        {
            get;
            set;
        }

        [ExtenderControlProperty]
        public bool IsEditing
        {
            get;
            set;
        }

        [ExtenderControlEvent(true)]
        public string OnClientTextChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only, so markup cannot override the caption; the value comes from the
        /// Resources.Strings class.
        /// </summary>
        [ExtenderControlProperty]
        public string Save
        {
            get
            {
                return Resources.Strings.Save;
            }
        }

        [ExtenderControlProperty]
        public string Cancel
        {
            get
            {
                return Resources.Strings.Cancel;
            }
        }

        [ExtenderControlProperty]
        public string ContextData1
        {
            get;
            set;
        }

        [ExtenderControlProperty]
        public string ContextData2
        {
            get;
            set;
        }

        [ExtenderControlProperty]
        public string ContextData3
        {
            get;
            set;
        }

        [ExtenderControlProperty]
        public bool IsMultiLine
        {
            get;
            set;
        }

        [ExtenderControlProperty]
        public string TooltipBehaviorId
        {
            get;
            set;
        }
    }
}
