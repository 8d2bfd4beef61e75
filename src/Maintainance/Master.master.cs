/*
 * Code-behind for the maintenance master page, holding the content placeholder ph1; its load
 * handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenPhotoAlbum.Maintainance
{
    public class Maintainance : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder ph1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
