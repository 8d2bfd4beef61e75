/*
 * Holds the short query parameter names and the composite format templates shared by UrlContext,
 * plus a culture-independent formatter for filling them.
 */
using System;
using System.Globalization;

namespace OpenPhotoAlbum
{
    public static class UrlFormats
    {
        /// <summary>
        /// These are the names UrlContext reads; the templates below repeat them as literal text,
        /// so renaming one means editing every template that uses it.
        /// </summary>
        public const string PARAMETER_NAME_HOME_PAGE_NUMBER = "hp";
        public const string PARAMETER_NAME_ALBUM_ID = "a";
        public const string PARAMETER_NAME_ALBUM_TITLE = "at";
        public const string PARAMETER_NAME_ALBUM_PAGE_NUMBER = "ap";
        public const string PARAMETER_NAME_PHOTO_ID = "p";
        public const string PARAMETER_NAME_PHOTO_TYPE = "t";
        public const string PARAMETER_NAME_PHOTO_CAPTION = "c";
        public const string PARAMETER_NAME_USER_ID = "i";
        public const string PARAMETER_NAME_USER_NAME = "u";
        public const string PARAMETER_NAME_KEY = "k";
        public const string PARAMETER_NAME_DATA = "d";
        public const string PARAMETER_NAME_VISIBLE_INDEX = "vi";
        public const string PARAMETER_NAME_VISUAL_EFFECT = "v";

        /// <summary>
        /// In every template {0} takes the page path and later slots take values in order.
        /// </summary>
        public const string URL_FORMAT_MY_HOME = "{0}?hp={1}";
        public const string URL_FORMAT_MY_ALBUM = "{0}?hp={1}&a={2}&at={3}&ap={4}";
        public const string URL_FORMAT_MY_PHOTO = "{0}?hp={1}&a={2}&at={3}&ap={4}&p={5}&c={6}";
        public const string URL_FORMAT_PHOTOPIPE = "{0}?p={1}&t={2}"; // Regular
        public const string URL_FORMAT_PHOTOPIPE_VE = "{0}?p={1}&t={2}&v={3}"; // VisualEffect
        public const string URL_FORMAT_PHOTOPIPE_CAPTCH = "{0}?t={1}&d={2}"; // Captcha
        public const string URL_FORMAT_PHOTOPIPE_USER_ICON = "{0}?t={1}&i={2}"; // User icon
        public const string URL_FORMAT_SHARED_HOME = "{0}?i={1}"; // sharedHomePage - Id
        public const string URL_FORMAT_SHARED_HOME_SHORT = "{0}?u={1}"; // sharedHomePage - Name
        public const string URL_FORMAT_SHARED_ALBUM = "{0}?a={1}"; // sharedAlbumPage
        public const string URL_FORMAT_SHARED_PHOTO = "{0}?p={1}"; // sharedPhotoPage
        public const string URL_FORMAT_PASSWORD_RECOVERY = "{0}?k={1}"; // passwordRecoveryPage
        public const string URL_FORMAT_MY_SETTINGS = "{0}?vi={1}";
        /// <summary>
        /// LOGIN has the same shape as SHARED_HOME_SHORT, and LOGIN_INDEX as MY_SETTINGS; only the
        /// path in {0} tells them apart.
        /// </summary>
        public const string URL_FORMAT_LOGIN = "{0}?u={1}";
        public const string URL_FORMAT_LOGIN_INDEX = "{0}?vi={1}";

        public static string Format(string format, params object[] args)
        {
            // InvariantCulture keeps formatted numbers independent of the current thread's
            // culture.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }

    /// <summary>
    /// Carries no message or data; only its type tells a catcher what failed.
    /// </summary>
    public class InvalidUrlFormatException : Exception
    {
        public InvalidUrlFormatException()
        {
        }
    }
}
