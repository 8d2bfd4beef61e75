/*
 * Serves the site's images from one HTTP handler, choosing what to send by the photo-type query
 * parameter. Captcha and user-icon requests are answered first and return early. Every other type
 * needs a photo id that parses as a Guid; the response is then cleared, the matching Read method
 * writes the bytes, and the response is ended. Each photo reader loads the photo and redirects to
 * a not-found image when it is missing, or to a banned image when it is banned and the caller is
 * not an administrator. The post-pad canvas is read from disk once and kept in a static cache
 * shared by all requests.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.IO;
using OpenPhotoAlbum.Resources;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls.PhotoProcessors;

namespace OpenPhotoAlbum
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class PhotoPipe : IHttpHandler
    {
        /// <summary>
        /// These are placeholder images sent by redirect. The b files are used for banned photos
        /// and the n files for missing ones; the _l files serve full size, the _ac files serve
        /// album covers, and both thumbnail sizes share the plain file.
        /// </summary>
        private const string BANNED = "~/App_Themes/Classic/Images/b.jpg";
        private const string BANNED_LARGE = "~/App_Themes/Classic/Images/b_l.jpg";
        private const string BANNED_AC = "~/App_Themes/Classic/Images/b_ac.jpg";
        private const string NOT_FOUND = "~/App_Themes/Classic/Images/n.jpg";
        private const string NOT_FOUND_LARGE = "~/App_Themes/Classic/Images/n_l.jpg";
        private const string NOT_FOUND_AC = "~/App_Themes/Classic/Images/n_ac.jpg";

        /// <summary>
        /// Looked up again on each read, using the name of the signed-in identity.
        /// </summary>
        private bool IsAdministrator
        {
            get
            {
                return UserManager.Instance.IsAdministrator(HttpContext.Current.User.Identity.Name);
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            // The type here comes straight from the query string, while ProcessEmptyPhoto and
            // ProcessBannedPhoto read UrlContext.PhotoType instead.
            string type = context.Request.QueryString[UrlFormats.PARAMETER_NAME_PHOTO_TYPE];
            // Captcha and icon requests skip the photo-id checks and the Clear and End calls
            // below.
            if (type == PhotoTypes.Captcha)
            {
                ReadCaptcha(context, UrlContext.Data);
                return;
            }
            else if (type == PhotoTypes.UserIcon)
            {
                Guid userId = UrlContext.UserId;
                // An empty user id gets the default icon without a user lookup.
                if (userId.Equals(Guid.Empty))
                {
                    ProcessEmptyIcon(context);
                }
                else
                {
                    ReadIcon(context, UrlContext.UserId);
                }
                return;
            }

            string photoId = context.Request.QueryString[UrlFormats.PARAMETER_NAME_PHOTO_ID];
            // A missing id, or one that new Guid cannot parse, gets the not-found placeholder.
            // This also applies to the post-pad canvas type, even though its reader never uses the
            // id.
            if (string.IsNullOrEmpty(photoId))
            {
                ProcessEmptyPhoto(context);
                return;
            }
            Guid pid = Guid.Empty;
            try
            {
                pid = new Guid(photoId);
            }
            catch (Exception)
            {
                ProcessEmptyPhoto(context);
                return;
            }

            // Clear drops anything already buffered so that only the image bytes are sent; End
            // below finishes the response once the reader has written.
            context.Response.Clear();
            switch (type)
            {
                case PhotoTypes.Thumbnail:
                    ReadThumbnail(context, pid);
                    break;
                case PhotoTypes.SmallThumbnail:
                    ReadSmallThumbnail(context, pid);
                    break;
                case PhotoTypes.FullSize:
                    ReadFullSize(context, pid);
                    break;
                case PhotoTypes.AlbumCover:
                    ReadAlbumCover(context, pid);
                    break;
                case PhotoTypes.PostPadCanvas:
                    ReadPostPadCanvas(context);
                    break;
                default:
                    // An unknown type goes to ProcessEmptyPhoto, which redirects only for the four
                    // photo types it knows and otherwise leaves the response empty.
                    this.ProcessEmptyPhoto(context);
                    break;
            }

            context.Response.End();
        }

        /// <summary>
        /// Picks the not-found image by UrlContext.PhotoType: full size gets the large image, an
        /// album cover gets its own image, and both thumbnail sizes share one. Any other type gets
        /// no redirect.
        /// </summary>
        private void ProcessEmptyPhoto(HttpContext context)
        {
            if (UrlContext.PhotoType == PhotoTypes.FullSize)
            {
                context.Response.Redirect(NOT_FOUND_LARGE);
            }
            else if (UrlContext.PhotoType == PhotoTypes.Thumbnail)
            {
                context.Response.Redirect(NOT_FOUND);
            }
            else if (UrlContext.PhotoType == PhotoTypes.SmallThumbnail)
            {
                context.Response.Redirect(NOT_FOUND);
            }
            else if (UrlContext.PhotoType == PhotoTypes.AlbumCover)
            {
                context.Response.Redirect(NOT_FOUND_AC);
            }
        }

        /// <summary>
        /// Makes the same choice as ProcessEmptyPhoto, but with the banned images.
        /// </summary>
        private void ProcessBannedPhoto(HttpContext context)
        {
            if (UrlContext.PhotoType == PhotoTypes.FullSize)
            {
                context.Response.Redirect(BANNED_LARGE);
            }
            else if (UrlContext.PhotoType == PhotoTypes.Thumbnail)
            {
                context.Response.Redirect(BANNED);
            }
            else if (UrlContext.PhotoType == PhotoTypes.SmallThumbnail)
            {
                context.Response.Redirect(BANNED);
            }
            else if (UrlContext.PhotoType == PhotoTypes.AlbumCover)
            {
                context.Response.Redirect(BANNED_AC);
            }
        }

        private void ProcessEmptyIcon(HttpContext context)
        {
            context.Response.Redirect(Links.DefaultUserIcon);
        }

        /// <summary>
        /// Sends the stored thumbnail bytes unchanged, with their stored content type.
        /// </summary>
        private void ReadThumbnail(HttpContext context, Guid photoId)
        {
            Photo photo = PhotoManager.Instance.GetPhoto(photoId);
            if (photo == null)
            {
                ProcessEmptyPhoto(context);
                return;
            }

            // Banned photos stay visible to administrators; everyone else is redirected to the
            // banned placeholder.
            if (photo.IsBanned && !IsAdministrator)
            {
                this.ProcessBannedPhoto(context);
                return;
            }

            context.Response.ContentType = photo.PhotoThumbnailContentType;
            context.Response.BinaryWrite(photo.PhotoThumbnailData.ToArray());
        }

        private void ReadSmallThumbnail(HttpContext context, Guid photoId)
        {
            Photo photo = PhotoManager.Instance.GetPhoto(photoId);
            if (photo == null)
            {
                ProcessEmptyPhoto(context);
                return;
            }

            if (photo.IsBanned && !IsAdministrator)
            {
                this.ProcessBannedPhoto(context);
                return;
            }

            // The small thumbnail is made on every request by resizing the stored thumbnail to fit
            // within SMALL_TH_MAX_WIDTH by SMALL_TH_MAX_HEIGHT; the content type stays the
            // thumbnail's.
            byte[] data = PhotoManager.Instance.ResizePhotoToByteArray(photo.PhotoThumbnailData.ToArray(), PhotoManager.SMALL_TH_MAX_WIDTH, PhotoManager.SMALL_TH_MAX_HEIGHT);
            context.Response.ContentType = photo.PhotoThumbnailContentType;
            context.Response.BinaryWrite(data);
        }

        private void ReadFullSize(HttpContext context, Guid photoId)
        {
            Photo photo = PhotoManager.Instance.GetPhoto(photoId);
            if (photo == null)
            {
                ProcessEmptyPhoto(context);
                return;
            }

            if (photo.IsBanned && !IsAdministrator)
            {
                this.ProcessBannedPhoto(context);
                return;
            }

            // Without a visual effect, the stored bytes are sent as they are.
            byte[] data = photo.PhotoData.ToArray();
            IPhotoProcessor processor = null;
            // With an effect code in the URL, the factory picks a processor and its output
            // replaces the bytes. The response still carries the original photo's content type.
            if (!string.IsNullOrEmpty(UrlContext.VisualEffect))
            {
                processor = ProcessorFactory.CreateProcessor(UrlContext.VisualEffect);
                data = processor.Process(photo.PhotoData.ToArray());
            }

            context.Response.ContentType = photo.PhotoContentType;
            context.Response.BinaryWrite(data);
        }

        private void ReadAlbumCover(HttpContext context, Guid photoId)
        {
            Photo photo = PhotoManager.Instance.GetPhoto(photoId);
            if (photo == null)
            {
                ProcessEmptyPhoto(context);
                return;
            }

            if (photo.IsBanned && !IsAdministrator)
            {
                this.ProcessBannedPhoto(context);
                return;
            }

            // The cover is painted from the thumbnail bytes, not from the full photo.
            byte[] data = PhotoManager.Instance.PaintAlbumCover(photo.PhotoThumbnailData.ToArray());

            context.Response.ContentType = photo.PhotoThumbnailContentType;
            context.Response.BinaryWrite(data);
        }

        /// <summary>
        /// This field is static, so one copy is shared by all handler instances and requests. It
        /// stays null until the first canvas request and is then kept for the life of the
        /// application domain.
        /// </summary>
        public static byte[] postPadCanvasCache = null;
        /// <summary>
        /// The lock guards both the first load and the writes, so concurrent first requests read
        /// the file only once.
        /// </summary>
        public static object postPadCanvasCache_LockSignal = new object();
        private void ReadPostPadCanvas(HttpContext context)
        {
            lock (postPadCanvasCache_LockSignal)
            {
                if (postPadCanvasCache == null)
                {
                    // Maps the canvas link to a disk path and reads the file, in one Read call,
                    // into a buffer sized to the file's length.
                    FileStream fileStream = new FileStream(context.Server.MapPath(Links.PostPadCanvas), FileMode.Open, FileAccess.Read);
                    postPadCanvasCache = new byte[fileStream.Length];
                    fileStream.Read(postPadCanvasCache, 0, postPadCanvasCache.Length);
                    fileStream.Close();
                }

                // The canvas is always labelled as JPEG.
                context.Response.ContentType = PhotoManager.CONTENT_TYPE_JPEG;
                context.Response.BinaryWrite(postPadCanvasCache);
            }
        }

        private void ReadCaptcha(HttpContext context, string data)
        {
            // The captcha data is decrypted into the number to draw, and that number is painted as
            // a PNG.
            int result = CaptchaDataServices.Instance.Decrypt(data);
            CaptchaPainter painter = CaptchaPainter.Instance;
            byte[] captcha = painter.Paint(result, System.Drawing.Imaging.ImageFormat.Png);
            context.Response.ContentType = PhotoManager.CONTENT_TYPE_PNG;
            context.Response.BinaryWrite(captcha);
        }

        private void ReadIcon(HttpContext context, Guid userId)
        {
            User usr = UserManager.Instance.GetUser(userId);
            // A missing user, or a user without an icon, gets the default icon redirect; stored
            // icons are always sent as JPEG.
            if (usr == null || usr.UserIcon == null)
            {
                ProcessEmptyIcon(context);
                return;
            }

            context.Response.ContentType = PhotoManager.CONTENT_TYPE_JPEG;
            context.Response.BinaryWrite(usr.UserIcon.ToArray());
        }

        /// <summary>
        /// Returns false, so ASP.NET does not reuse an instance across requests; only the static
        /// cache outlives a request.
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
