/*
 * Maintenance page that lists recently created albums. A row's Recommend command passes that
 * album's Guid key to AlbumManager.SetUnsetRecommendation and rebinds the grid, and other row
 * commands are ignored.
 */
using System;
using OpenPhotoAlbum.Controls;
using System.Web.UI.WebControls;
using OpenPhotoAlbum.BusinessLogics;


namespace OpenPhotoAlbum.Maintainance
{
    public partial class Albums : AlbumPage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            gridView.RowCommand += gridView_RowCommand;
        }

        protected void gridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Recommend")
            {
                // CommandArgument holds the row index as a string. It indexes DataKeys within the
                // current grid page, whose value is the album Guid.
                var key = (Guid)gridView.DataKeys[int.Parse((string)e.CommandArgument)].Value;
                AlbumManager.Instance.SetUnsetRecommendation(key);
                // Rebinding reloads the data so the row shows the change.
                gridView.DataBind();
            }
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode("Maintainance Console", "~/Maintainance/Default.aspx");
            provider.AppendSiteMapNode("Latest Created Albums", RawUrl);
        }
    }
}
