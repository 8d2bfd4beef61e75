/*
 * Activities maintenance page whose two buttons switch the grid between the IP-search data source
 * and the show-all data source.
 */
using System;
using OpenPhotoAlbum.Controls;


namespace OpenPhotoAlbum.Maintainance
{
    public partial class Activities : AlbumPage
    {
        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode("Maintainance Console", "~/Maintainance/Default.aspx");
            provider.AppendSiteMapNode("Activities", RawUrl);
        }

        protected void btnSearchIp_Click(object sender, EventArgs e)
        {
            gridView.DataSourceID = LinqDataSourceIp.ID;
            // Goes back to the first page, because the page index from the previous source may lie
            // past the end of the new result.
            gridView.PageIndex = 0;
        }

        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            gridView.DataSourceID = LinqDataSourceAll.ID;
            gridView.PageIndex = 0;
        }
    }
}
