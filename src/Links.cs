/*
 * Holds the site's page and resource addresses, each resolved once from an application-relative
 * "~/" path to an absolute path under the application's virtual root. ToFullPath then adds the
 * scheme, host and port of the current request, so a resolved path can be shown as a complete
 * address.
 */
using System;
using System.Web;
using OpenPhotoAlbum.Controls;

namespace OpenPhotoAlbum
{
    public static class Links
    {
        public static readonly string Default = ToAbsolute("~/Default.aspx");
        public static readonly string PhotoPipe = ToAbsolute("~/PhotoPipe.ashx");

        public static readonly string MyHome = ToAbsolute("~/My/Home.aspx");
        public static readonly string MyAlbum = ToAbsolute("~/My/Album.aspx");
        public static readonly string MyPhoto = ToAbsolute("~/My/Photo.aspx");
        public static readonly string MySettings = ToAbsolute("~/My/Settings.aspx");
        public static readonly string Join = ToAbsolute("~/Join.aspx");

        public static readonly string SharedHome = ToAbsolute("~/Shared/Home.aspx");
        public static readonly string SharedHomeJump = ToAbsolute("~/r.ashx");
        public static readonly string SharedAlbum = ToAbsolute("~/Shared/Album.aspx");
        public static readonly string SharedPhoto = ToAbsolute("~/Shared/Photo.aspx");

        public static readonly string PostPadCanvas = ToAbsolute("~/Controls/PostPadCanvas.jpg");
        public static readonly string PasswordRecovery = ToAbsolute("~/PasswordRecovery.aspx");
        public static readonly string DefaultUserIcon = ToAbsolute("~/Shared/Icon.png");

        public static readonly string Login = ToAbsolute("~/Login.aspx");

        public static readonly string UserAgreement = ToAbsolute("~/UserAgreement.pdf");

        /// <summary>
        /// VirtualPathUtility.ToAbsolute turns "~/" into the application root, so "~/Login.aspx"
        /// under an application at /album becomes "/album/Login.aspx".
        /// </summary>
        private static string ToAbsolute(string link)
        {
            return VirtualPathUtility.ToAbsolute(link);
        }

        public static string ToFullPath(string absolutePath)
        {
            Uri uri = HttpContext.Current.Request.Url;
            return StringUtility.FormatWithInvariantCulture("{0}://{1}{2}", uri.Scheme, (uri.Port == 80) ? uri.Host : (uri.Host + ":" + uri.Port), absolutePath);
        }
    }
}
