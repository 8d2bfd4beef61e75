/*
 * Takes an address from the text box, adds it to the blocked list through ServiceManager and binds
 * the grid again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;

namespace OpenPhotoAlbum.Maintainance
{
    /// <summary>
    /// Administrator page listing the blocked IP addresses, where another can be added.
    /// </summary>
    public class Services : AlbumPage
    {
        protected TextBox tbIpAddress;
        protected Button btnSubmit;
        protected GridView gridView;
        protected LinqDataSource LinqDataSource1;

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode("Maintainance Console", "~/Maintainance/Default.aspx");
            provider.AppendSiteMapNode("Restricted Services", RawUrl);
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string ipAddress = tbIpAddress.Text.Trim();
            // Input that is empty after trimming is ignored and the grid is left unchanged.
            if (string.IsNullOrEmpty(ipAddress))
            {
                return;
            }

            ServiceManager.Instance.AddIpAddress(ipAddress);
            // Binding again runs the grid's data source query, so the list includes the new entry.
            gridView.DataBind();
        }
    }
}
