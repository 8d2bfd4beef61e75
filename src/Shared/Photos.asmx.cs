/*
 * A script-callable service that returns an album's photos as a JSON array. Each photo becomes a
 * PhotoDataItem holding its id, an HTML-encoded caption, a localized upload-date line, the
 * thumbnail URL served by the photo pipe and the shared photo page URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Script.Services;

using System.Web.Script.Serialization;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;
using System.Globalization;

namespace OpenPhotoAlbum.Shared
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class Photos : AlbumWebService
    {
        [WebMethod]
        public string GetPhotos(Guid albumId)
        {
            // An empty album id returns null rather than a JSON string.
            if (albumId.Equals(Guid.Empty))
            {
                return null;
            }

            List<PhotoDataItem> photoItems = new List<PhotoDataItem>();
            IEnumerable<DbAccess.Photo> photos = PhotoManager.Instance.GetPhotos(albumId);
            // When there are no photos, the empty list is serialized, giving [].
            if (photos == null || photos.Count() == 0)
            {
                return new JavaScriptSerializer().Serialize(photoItems);
            }

            foreach (DbAccess.Photo photo in photos)
            {
                // The upload date is the long date string placed into the My_UploadDate resource
                // format under the current culture.
                photoItems.Add(new PhotoDataItem()
                {
                    Id = photo.PhotoId,
                    Caption = HttpUtility.HtmlEncode(photo.PhotoTitle),
                    UploadDate = string.Format(CultureInfo.CurrentCulture, Resources.Strings.My_UploadDate, photo.PhotoCreationDate.ToLongDateString()),
                    PhotoPipeUrl = UrlContext.BuildPhotoPipeUrl(photo.PhotoId, PhotoTypes.Thumbnail),
                    SharedPhotoUrl = UrlContext.BuildSharedPhotoUrl(photo.PhotoId)
                });
            }

            return new JavaScriptSerializer().Serialize(photoItems);
        }
    }


    /// <summary>
    /// The property names become the JSON keys of each array entry.
    /// </summary>
    public class PhotoDataItem
    {
        public Guid Id { get; set; }
        public string Caption { get; set; }
        public string UploadDate { get; set; }
        public string PhotoPipeUrl { get; set; }
        public string SharedPhotoUrl { get; set; }
    }
}
