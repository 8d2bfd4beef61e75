/*
 * Script-callable web service that issues a captcha. It draws a number, encrypts it, and returns
 * JSON with the encrypted token in Data and an image URL in Url, so the plain number is not in the
 * response.
 */
using OpenPhotoAlbum.Controls;
using System.ComponentModel;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;


namespace OpenPhotoAlbum.Shared
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [ScriptService]
    public class Captcha : AlbumWebService
    {
        [WebMethod]
        public string GenerateCaptchaData()
        {
            int n = CaptchaDataServices.Instance.GenerateRandomNumber();
            var item = new CaptchaDataItem();
            item.Data = CaptchaDataServices.Instance.Encrypt(n);
            // The base64 token can contain '+', '/' and '=', so it is URL-encoded before it goes
            // into the URL.
            item.Url = UrlContext.BuildPhotoPipeCaptchaUrl(HttpUtility.UrlEncode(item.Data));

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(item);
        }
    }

    public class CaptchaDataItem
    {
        public string Data;
        public string Url;
    }
}
