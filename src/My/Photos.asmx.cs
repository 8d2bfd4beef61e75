using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;


using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.My
{
    /// <summary>
    /// Script-callable services for editing photos. Every method checks ownership before changing
    /// anything.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [ScriptService]
    public class Photos : AlbumWebService
    {
        /// <summary>
        /// Used to save photo title
        /// </summary>
        [WebMethod]
        public void UpdatePhotoTitle(Guid photoId, string caption)
        {
            // Runs before the update so a caller who does not own the photo changes nothing.
            AssertPhotoOwner(photoId);
            PhotoManager.Instance.UpdatePhotoTitle(photoId, caption);
        }

        /// <summary>
        /// Used to save photo title.
        /// Return the url of the updated photo.
        /// </summary>
        [WebMethod]
        public string UpdatePhotoTitleWithReturn(Guid photoId, string caption, Guid albumId, string albumTitle)
        {
            AssertPhotoOwner(photoId);
            PhotoManager.Instance.UpdatePhotoTitle(photoId, caption);
            // The URL is built from the caller's albumId and albumTitle, not read back from the
            // database.
            return UrlContext.BuildMyPhotoUrl(0, 0, albumId, albumTitle, photoId, caption);
        }

        /// <summary>
        /// Used to save photo description
        /// </summary>
        [WebMethod]
        public void UpdatePhotoDescription(Guid photoId, string description)
        {
            AssertPhotoOwner(photoId);
            PhotoManager.Instance.UpdatePhotoDescription(photoId, description);
        }

        /// <summary>
        /// used to save visual effect
        /// </summary>
        [WebMethod]
        public void SaveVisualEffect(Guid photoId, string veName)
        {
            AssertPhotoOwner(photoId);
            PhotoManager.Instance.SaveVisualEffect(photoId, veName);
        }

        /// <summary>
        /// used to save visual effect as
        /// </summary>
        [WebMethod]
        public void SaveVisualEffectAs(Guid photoId, string veName)
        {
            AssertPhotoOwner(photoId);
            PhotoManager.Instance.SaveVisualEffectAs(photoId, veName);
        }
    }
}
