/*
 * Runs a maintenance page whose grid lists photos, each with links to its album, its owner and its
 * shared photo page, plus a thumbnail. Row buttons ban or unban, delete, or promote or demote a
 * photo, using the photo id kept in the grid's DataKeys. After each change the grid is bound again
 * so it shows the new state. BoolToSymbol and AlbumCoverToString format flag columns as text for
 * the grid's templates.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;

namespace OpenPhotoAlbum.Maintainance
{
    public class Photos : AlbumPage
    {
        protected UpdatePanel up1;
        protected GridView GridView1;
        protected LinqDataSource LinqDataSource1;

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode("Maintainance Console", "~/Maintainance/Default.aspx");
            provider.AppendSiteMapNode("Latest Uploaded Photos", RawUrl);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            GridView1.RowDataBound += new GridViewRowEventHandler(GridView1_RowDataBound);
            GridView1.RowCommand += new GridViewCommandEventHandler(GridView1_RowCommand);
        }

        /// <summary>
        /// Every command handled here reads CommandArgument as the row's index within the current
        /// grid page and uses it to pick the photo id from DataKeys. A value that is not an integer
        /// makes int.Parse throw. Other command names are ignored.
        /// </summary>
        private void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "BanUnban")
            {
                DataKey dataKey = GridView1.DataKeys[int.Parse((string)e.CommandArgument)];
                Guid photoId = (Guid)dataKey.Value;
                PhotoManager.Instance.BanUnbanPhoto(photoId);
                // Binding again runs the data source query once more, so the row shows the photo's
                // changed state, or disappears once the photo is deleted.
                GridView1.DataBind();
            }
            else if (e.CommandName == "DeletePhoto")
            {
                DataKey dataKey = GridView1.DataKeys[int.Parse((string)e.CommandArgument)];
                Guid photoId = (Guid)dataKey.Value;
                PhotoManager.Instance.DeletePhoto(photoId);
                GridView1.DataBind();
            }
            else if (e.CommandName == "PromoteDemote")
            {
                DataKey dataKey = GridView1.DataKeys[int.Parse((string)e.CommandArgument)];
                Guid photoId = (Guid)dataKey.Value;
                PhotoManager.Instance.PromoteDemotePhoto(photoId);
                GridView1.DataBind();
            }
        }

        private void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no Photo data item, so only data rows are filled
            // in.
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            Photo photo = (Photo)e.Row.DataItem;

            HyperLink hlAlbum = (HyperLink)e.Row.FindControl("hlAlbum");
            // The album title and user name are user-supplied and are HTML-encoded before they
            // become link text.
            hlAlbum.Text = System.Web.HttpUtility.HtmlEncode(photo.Album.AlbumTitle);
            hlAlbum.NavigateUrl = UrlContext.BuildSharedAlbumUrl(photo.AlbumId);

            HyperLink hlUser = (HyperLink)e.Row.FindControl("hlUser");
            hlUser.Text = System.Web.HttpUtility.HtmlEncode(photo.Album.User.UserName);
            hlUser.NavigateUrl = UrlContext.BuildSharedHomeUrl(photo.Album.User.UserName);

            HyperLink hlPhoto = (HyperLink)e.Row.FindControl("hlPhoto");
            hlPhoto.NavigateUrl = UrlContext.BuildSharedPhotoUrl(photo.PhotoId);

            Image imgPhoto = (Image)e.Row.FindControl("imgPhoto");
            imgPhoto.ImageUrl = UrlContext.BuildPhotoPipeUrl(photo.PhotoId, PhotoTypes.Thumbnail);
        }

        /// <summary>
        /// True comes back as a bold red HTML fragment and false as plain "No", so flagged rows
        /// stand out when the markup is rendered.
        /// </summary>
        public string BoolToSymbol(bool value)
        {
            if (value)
            {
                return "<b style=\"color:red;\">Yes</b>";
            }
            else
            {
                return "No";
            }
        }

        public string AlbumCoverToString(bool value)
        {
            if (value)
            {
                return "(Album Cover)";
            }
            else
            {
                // Non-cover photos get an empty string, so nothing is added next to them.
                return "";
            }
        }
    }
}
