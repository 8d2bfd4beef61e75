/*
 * Sends a visitor to a user's shared home page, found from the user name in the request URL. It
 * reads the name through UrlContext, looks the user up, and redirects to the shared home URL built
 * from the user's id. When the name is missing or no user matches, it returns without writing
 * anything.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OpenPhotoAlbum.BusinessLogics;
using System.Web.Services;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class r : System.Web.IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string userName = UrlContext.UserName;
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            User user = UserManager.Instance.GetUser(userName);
            if (user == null)
            {
                return;
            }

            string url = UrlContext.BuildSharedHomeUrl(user.UserId);
            context.Response.Redirect(url);
        }

        /// <summary>
        /// False makes ASP.NET create a new handler for each request instead of reusing one
        /// instance.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
