/*
 * A pager rendered as a span whose behaviour lives in the embedded Paginator.js script. Properties
 * marked ExtenderControlProperty are handed to that script, with the button texts and page format
 * taken from localized resources. The script also receives a page count and the name of the
 * handler to call when the page changes.
 */
using System;

using System.Web.UI.WebControls;
using System.Web.UI;


using AjaxControlToolkit;

[assembly: WebResource("OpenPhotoAlbum.Controls.Paginator.js", "text/javascript")]

namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// This component is dependent on the Paginator behavior
    /// </summary>
    [ClientScriptResource("OpenPhotoAlbum.Controls.Paginator", "OpenPhotoAlbum.Controls.Paginator.js")]
    public class Paginator : ScriptControlBase
    {
        public Paginator()
            : base(HtmlTextWriterTag.Span)
        {
            // The page count starts at one, so a pager whose count is never set still shows a
            // single page.
            TotalPages = 1;
        }

        [ExtenderControlProperty]
        public string PreviousPageText
        {
            get { return Resources.Strings.Controls_PreviousPage; }
        }

        [ExtenderControlProperty]
        public string NextPageText
        {
            get { return Resources.Strings.Controls_NextPage; }
        }

        [ExtenderControlProperty]
        public string PageFormat
        {
            get { return Resources.Strings.Controls_PageInfo; }
        }

        [ExtenderControlProperty]
        public int TotalPages { get; set; }

        /// <summary>
        /// Holds the name of a client-side handler for the script's page change, not a server
        /// event.
        /// </summary>
        [ExtenderControlEvent]
        public string PageIndexChanged { get; set; }
    }
}
