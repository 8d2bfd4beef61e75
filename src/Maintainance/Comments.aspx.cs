/*
 * A maintenance page that lists submitted comments in a grid bound to a LINQ data source, with
 * site-map breadcrumbs back to the maintenance console. As each data row binds, its user link is
 * filled with the commenter's name and shared home page, or hidden for anonymous comments. Its
 * photo link points to the shared photo page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.Maintainance
{
    public class Comments : AlbumPage
    {
        /// <summary>
        /// These are the IDs of the hyperlinks looked up inside each grid row template.
        /// </summary>
        private const string ID_HL_USER = "hlUser";
        private const string ID_HL_PHOTO = "hlPhoto";

        protected UpdatePanel updatePanel;
        protected GridView gridView;
        protected LinqDataSource LinqDataSource1;

        protected override void AppendSiteMapNodes(Controls.AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);
            provider.AppendSiteMapNode("Maintainance Console", "~/Maintainance/Default.aspx");
            provider.AppendSiteMapNode("Latest Submitted Comments", RawUrl);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The handler is attached during OnInit so it is in place before the grid binds its
            // rows.
            gridView.RowDataBound += new GridViewRowEventHandler(gridView_RowDataBound);
        }

        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no comment item and are skipped.
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            Comment comment = e.Row.DataItem as Comment;
            if (comment == null)
            {
                return;
            }

            HyperLink hl = e.Row.FindControl(ID_HL_USER) as HyperLink;
            if (hl != null)
            {
                // An anonymous comment has no user id, so the user link is hidden instead of
                // filled.
                if (!comment.UserId.HasValue)
                {
                    hl.Visible = false;
                }
                else
                {
                    hl.Text = comment.User.UserName;
                    hl.NavigateUrl = UrlContext.BuildSharedHomeUrl(comment.User.UserName);
                }
            }

            hl = e.Row.FindControl(ID_HL_PHOTO) as HyperLink;
            if (hl != null)
            {
                hl.Text = "View";
                hl.NavigateUrl = UrlContext.BuildSharedPhotoUrl(comment.PhotoId);
            }
        }
    }
}
