/*
 * Reads typed values from the current request's query string and builds the site's page and image
 * URLs. Both sides use the parameter names and templates in UrlFormats with page paths from Links,
 * so a value written by a Build method can be read back by the matching property. Missing or empty
 * parameters read as null strings or Guid.Empty, while the int properties throw.
 */
using System;
using System.Web;
using OpenPhotoAlbum.BusinessLogics;

namespace OpenPhotoAlbum
{
    public static class UrlContext
    {
        /// <summary>
        /// int.Parse throws when the parameter is missing, because QueryString then returns null,
        /// or when it is not a whole number.
        /// </summary>
        public static int HomePageNumber { get { return int.Parse(QueryString(UrlFormats.PARAMETER_NAME_HOME_PAGE_NUMBER)); } }
        public static Guid AlbumId { get { return TryParseGuid(QueryString(UrlFormats.PARAMETER_NAME_ALBUM_ID)); } }
        public static string AlbumTitle { get { return QueryString(UrlFormats.PARAMETER_NAME_ALBUM_TITLE); } }
        public static int AlbumPageNumber { get { return int.Parse(QueryString(UrlFormats.PARAMETER_NAME_ALBUM_PAGE_NUMBER)); } }
        public static Guid PhotoId { get { return TryParseGuid(QueryString(UrlFormats.PARAMETER_NAME_PHOTO_ID)); } }
        public static string PhotoType { get { return QueryString(UrlFormats.PARAMETER_NAME_PHOTO_TYPE); } }
        public static string PhotoCaption { get { return QueryString(UrlFormats.PARAMETER_NAME_PHOTO_CAPTION); } }
        public static Guid UserId { get { return TryParseGuid(QueryString(UrlFormats.PARAMETER_NAME_USER_ID)); } }
        public static string UserName { get { return QueryString(UrlFormats.PARAMETER_NAME_USER_NAME); } }
        public static Guid Key { get { return TryParseGuid(QueryString(UrlFormats.PARAMETER_NAME_KEY)); } }
        public static string Data { get { return QueryString(UrlFormats.PARAMETER_NAME_DATA); } }
        public static int VisibleIndex { get { return int.Parse(QueryString(UrlFormats.PARAMETER_NAME_VISIBLE_INDEX)); } }
        public static string VisualEffect { get { return QueryString(UrlFormats.PARAMETER_NAME_VISUAL_EFFECT); } }

        /// <summary>
        /// Null or empty input yields Guid.Empty; any other value must be text the Guid constructor
        /// accepts, or it throws FormatException.
        /// </summary>
        public static Guid TryParseGuid(string value)
        {
            if (string.IsNullOrEmpty(value)) return Guid.Empty;
            return new Guid(value);
        }

        /// <summary>
        /// Needs HttpContext.Current, so it only works while a request is being served. Absent and
        /// empty parameters both come back as null, so callers test only for null.
        /// </summary>
        public static string QueryString(string key)
        {
            string result = HttpContext.Current.Request.QueryString[key];
            if (string.IsNullOrEmpty(result)) return null;
            return result;
        }

        public static string BuildMyHomeUrl(int homePageNumber)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_MY_HOME,
                Links.MyHome,
                homePageNumber);
        }

        /// <summary>
        /// The free-text title is URL-encoded; Guid and int values are formatted by
        /// UrlFormats.Format without encoding.
        /// </summary>
        public static string BuildMyAlbumUrl(int homePageNumber,
            Guid albumId, string albumTitle, int albumPageNumber)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_MY_ALBUM,
                Links.MyAlbum,
                homePageNumber,
                albumId,
                HttpUtility.UrlEncode(albumTitle),
                albumPageNumber);
        }

        /// <summary>
        /// Takes the album id and title from the current request rather than from arguments, so it
        /// suits pages whose own URL carries a and at. Without them the link gets Guid.Empty's text
        /// and an empty at, since UrlEncode(null) returns null and string.Format writes null as
        /// empty.
        /// </summary>
        public static string BuildMyPhotoUrl(int homePageNumber, int albumPageNumber,
            Guid photoId, string photoCaption)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_MY_PHOTO,
                Links.MyPhoto,
                homePageNumber,
                AlbumId,
                HttpUtility.UrlEncode(AlbumTitle),
                albumPageNumber,
                photoId,
                HttpUtility.UrlEncode(photoCaption));
        }

        /// <summary>
        /// Builds the same URL as the overload above, but the album id and title come from the
        /// arguments instead of the request.
        /// </summary>
        public static string BuildMyPhotoUrl(int homePageNumber, int albumPageNumber,
            Guid albumId, string albumTitle,
            Guid photoId, string photoCaption)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_MY_PHOTO,
                Links.MyPhoto,
                homePageNumber,
                albumId, HttpUtility.UrlEncode(albumTitle),
                albumPageNumber,
                photoId, HttpUtility.UrlEncode(photoCaption));
        }

        public static string BuildPhotoPipeUrl(Guid photoId, string photoType)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_PHOTOPIPE,
                Links.PhotoPipe,
                photoId,
                photoType);
        }

        /// <summary>
        /// effect and photoType go into the URL unencoded, so they must already be URL-safe.
        /// </summary>
        public static string BuildPhotoPipeVisualEffectUrl(Guid photoId, string photoType, string effect)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_PHOTOPIPE_VE,
                Links.PhotoPipe,
                photoId,
                photoType,
                effect);
        }

        /// <summary>
        /// data is inserted unencoded; the photo type comes from PhotoTypes.Captcha.
        /// </summary>
        public static string BuildPhotoPipeCaptchaUrl(string data)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_PHOTOPIPE_CAPTCH,
                Links.PhotoPipe,
                PhotoTypes.Captcha,
                data);
        }

        /// <summary>
        /// A null userId formats as empty text, giving i= with no value, which UserId reads back as
        /// Guid.Empty.
        /// </summary>
        public static string BuildPhotoPipeUserIconUrl(Guid? userId)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_PHOTOPIPE_USER_ICON,
                Links.PhotoPipe,
                PhotoTypes.UserIcon,
                userId);
        }

        /// <summary>
        /// The name form targets Links.SharedHomeJump with u, whereas the Guid overload targets
        /// Links.SharedHome with i.
        /// </summary>
        public static string BuildSharedHomeUrl(string userName)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_SHARED_HOME_SHORT,
                Links.SharedHomeJump,
                HttpUtility.UrlEncode(userName));
        }

        public static string BuildSharedHomeUrl(Guid userId)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_SHARED_HOME,
                Links.SharedHome,
                userId);
        }

        public static string BuildSharedAlbumUrl(Guid albumId)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_SHARED_ALBUM,
                Links.SharedAlbum,
                albumId);
        }

        public static string BuildSharedPhotoUrl(Guid photoId)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_SHARED_PHOTO,
                Links.SharedPhoto,
                photoId);
        }

        public static string BuildPasswordRecoveryUrl(Guid key)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_PASSWORD_RECOVERY,
                Links.PasswordRecovery,
                key);
        }

        public static string BuildMySettingsUrl(int visibleIndex)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_MY_SETTINGS,
                Links.MySettings,
                visibleIndex);
        }

        public static string BuildLoginUrl(string userName)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_LOGIN,
                Links.Login,
                HttpUtility.UrlEncode(userName));
        }

        /// <summary>
        /// The index travels in the vi parameter, which VisibleIndex reads back.
        /// </summary>
        public static string BuildLoginUrl(int index)
        {
            return UrlFormats.Format(UrlFormats.URL_FORMAT_LOGIN_INDEX,
                Links.Login,
                index);
        }
    }
}
