/*
 * Decodes uploaded image bytes, scales or crops them, re-encodes them as JPEG, and stores and
 * queries photos through a LINQ to SQL data context. The static constructor builds the singleton
 * and finds the JPEG encoder and the two quality settings that every save uses. ResizePhoto is the
 * shared scaling step for uploads, visual effects, byte-array resizes and album covers. Many
 * methods come in pairs: one takes the caller's context and only stages changes, and the other
 * creates its own context, calls the first, then submits and sometimes records the change with
 * ActionManager. Query methods return deferred queries that run against the context that built
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Controls.PhotoProcessors;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class PhotoManager
    {
        #region Member Variables

        /// <summary>
        /// Bounding box for the stored full-size photo. ResizePhoto fits images inside it and keeps
        /// the aspect ratio.
        /// </summary>
        private const int MAX_WIDTH = 640;
        private const int MAX_HEIGHT = 480;
        /// <summary>
        /// Bounding box for the stored thumbnail. It is encoded at the same quality as the
        /// full-size image.
        /// </summary>
        private const int TH_MAX_WIDTH = 200;
        private const int TH_MAX_HEIGHT = 150;
        public  const int SMALL_TH_MAX_WIDTH = 120;
        public  const int SMALL_TH_MAX_HEIGHT = 90;
        /// <summary>
        /// Bounding box for the picture inside an album cover. PaintAlbumCover then adds 4 pixels
        /// of border to each dimension.
        /// </summary>
        private const int AC_MAX_WIDTH = 160;
        private const int AC_MAX_HEIGHT = 120;

        public  const string CONTENT_TYPE_JPEG = "image/jpeg";
        public  const string CONTENT_TYPE_PNG = "image/png";

        /// <summary>
        /// User icons are cropped to a centred square and scaled to this side, so they are always
        /// 48x48.
        /// </summary>
        public const int ICON_SIDE_LENGTH = 48;

        /// <summary>
        /// JPEG quality on the encoder's 0 to 100 scale. 75 is used for photos, thumbnails and
        /// album covers, and 95 for user icons and ResizePhotoToByteArray.
        /// </summary>
        public const long JPEG_QUALITY = 75L;
        public const long USER_ICON_JPEG_QUALITY = 95L;
        /// <summary>
        /// Assigned only in the static constructor and shared by every save in this class.
        /// </summary>
        private static readonly ImageCodecInfo imageCodecInfo = null;
        private static readonly EncoderParameters encoderParameters = null;
        private static readonly EncoderParameters encoderParametersForUserIcon = null;

        private static readonly PhotoManager _instance;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the class is first used. If it throws, the runtime wraps the exception
        /// in TypeInitializationException, and every later use of PhotoManager fails the same way.
        /// </summary>
        static PhotoManager()
        {
            _instance = new PhotoManager();

            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo ici in encoders)
            {
                // Matches the MIME type without regard to case and keeps the first matching
                // encoder.
                if (ici.MimeType.Equals(CONTENT_TYPE_JPEG, StringComparison.InvariantCultureIgnoreCase))
                {
                    imageCodecInfo = ici;
                    break;
                }
            }

            // Without a JPEG encoder no method here could save, so type initialisation is stopped.
            if (imageCodecInfo == null)
            {
                throw new EncoderNotFoundException();
            }

            // Each parameter set holds one entry, the quality, and is reused for every Save call.
            encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, JPEG_QUALITY);

            encoderParametersForUserIcon = new EncoderParameters(1);
            encoderParametersForUserIcon.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, USER_ICON_JPEG_QUALITY);
        }

        private PhotoManager()
        {
        }

        #endregion

        #region Properties

        public static PhotoManager Instance
        {
            get { return _instance; }
        }

        #endregion

        /// <summary>
        /// Always produces JPEG at the user-icon quality of 95, whatever the input format was, not
        /// at JPEG_QUALITY.
        /// </summary>
        public byte[] ResizePhotoToByteArray(byte[] photoData, int maxWidth, int maxHeight)
        {
            Image imgResized = ResizePhoto(photoData, maxWidth, maxHeight);

            MemoryStream stream = new MemoryStream();
            imgResized.Save(stream, imageCodecInfo, encoderParametersForUserIcon);
            byte[] data = stream.ToArray();
            stream.Close();

            imgResized.Dispose();

            return data;
        }

        /// <summary>
        /// Shrinks the image to fit within maxWidth by maxHeight and keeps the aspect ratio. It
        /// never enlarges. Width is checked first, then height. Example: 1000x2000 into 640x480
        /// first gives 640x1280, then d = 480/1280 = 0.375 gives 240x480. The int casts truncate,
        /// so a side can end up a pixel short. The caller owns the returned image and must dispose
        /// it.
        /// </summary>
        public Image ResizePhoto(byte[] photoData, int maxWidth, int maxHeight)
        {
            // The stream stays open until the source image is disposed, because GDI+ needs the
            // stream of an image loaded by FromStream for that image's lifetime.
            MemoryStream stream = new MemoryStream(photoData);
            Image img = Image.FromStream(stream);

            int oldWidth = img.Width;
            int oldHeight = img.Height;
            int newWidth = oldWidth;
            int newHeight = oldHeight;

            if (newWidth > maxWidth)
            {
                double d = ((double)maxWidth) / newWidth;
                newWidth = (int)(newWidth * d);
                newHeight = (int)(newHeight * d);
            }

            // This runs on the already width-scaled size, so an image that is too large in both
            // directions is scaled twice.
            if (newHeight > maxHeight)
            {
                double d = ((double)maxHeight) / newHeight;
                newWidth = (int)(newWidth * d);
                newHeight = (int)(newHeight * d);
            }

            // A zero target size, for example from a zero limit, makes the Bitmap constructor
            // throw ArgumentException.
            Image imgResized = new Bitmap(newWidth, newHeight);
            Rectangle rDest = new Rectangle(0, 0, newWidth, newHeight);
            Graphics g = Graphics.FromImage(imgResized);
            g.SmoothingMode = SmoothingMode.Default;
            g.CompositingQuality = CompositingQuality.Default;
            g.InterpolationMode = InterpolationMode.Default;
            // Draws the whole source rectangle into the destination, and this scaling is where the
            // resize happens.
            g.DrawImage(img, rDest, 0, 0, oldWidth, oldHeight, GraphicsUnit.Pixel);

            g.Dispose();
            img.Dispose();
            stream.Close();

            return imgResized;
        }

        /// <summary>
        /// Returns Guid.Empty and leaves photoData unread when the album is not found. Otherwise it
        /// adds a new Photo to the album's collection and updates the album's modification time.
        /// Nothing is written until the caller calls SubmitChanges on the same context.
        /// </summary>
        public Guid SavePhoto(DbLinqClassesDataContext context, Guid albumId, string photoCaption, byte[] photoData)
        {
            ImageFormat imageFormat = ImageFormat.Jpeg;
            string contentType = CONTENT_TYPE_JPEG;

            Album album = AlbumManager.Instance.GetAlbum(context, albumId);
            if (album == null)
            {
                return Guid.Empty;
            }

            // Each call decodes photoData again, so the full-size image and the thumbnail both
            // come from the original upload.
            Image imgResized = ResizePhoto(photoData, MAX_WIDTH, MAX_HEIGHT);
            Image imgThumbnailResized = ResizePhoto(photoData, TH_MAX_WIDTH, TH_MAX_HEIGHT);
            MemoryStream stream = new MemoryStream();
            MemoryStream streamThumbnail = new MemoryStream();
            imgResized.Save(stream, imageCodecInfo, encoderParameters);
            imgThumbnailResized.Save(streamThumbnail, imageCodecInfo, encoderParameters);

            Photo photo = new Photo();
            photo.PhotoId = Guid.NewGuid();
            photo.PhotoTitle = photoCaption;
            photo.PhotoContentType = contentType;
            photo.PhotoData = new Binary(stream.ToArray());
            photo.PhotoThumbnailContentType = contentType;
            photo.PhotoThumbnailData = new Binary(streamThumbnail.ToArray());
            // UTC creation time. The GetPhotos queries and the latest or promoted lists sort on
            // it.
            photo.PhotoCreationDate = DateTime.UtcNow;
            album.Photos.Add(photo);
            album.AlbumModificationDate = DateTime.UtcNow;

            stream.Close();
            streamThumbnail.Close();
            imgResized.Dispose();
            imgThumbnailResized.Dispose();

            return photo.PhotoId;
        }

        /// <summary>
        /// Submits the staged photo, then records an upload action. The action is recorded even
        /// when the inner call returned Guid.Empty for a missing album.
        /// </summary>
        public Guid SavePhoto(Guid albumId, string photoCaption, byte[] photoData)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Guid photoId = SavePhoto(context, albumId, photoCaption, photoData);
            context.SubmitChanges();

            ActionManager.Instance.AddPhotoUpload(photoId, photoCaption);

            return photoId;
        }

        /// <summary>
        /// Crops the largest centred square from the image, scales it to 48x48 with high-quality
        /// bicubic interpolation, and encodes it as JPEG at quality 95.
        /// </summary>
        public byte[] ProcessUserIcon(byte[] photoData)
        {
            MemoryStream stream = new MemoryStream(photoData);
            Image img = Image.FromStream(stream);

            Bitmap imgResized = new Bitmap(ICON_SIDE_LENGTH, ICON_SIDE_LENGTH);
            Graphics g = Graphics.FromImage(imgResized);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Rectangle srcRect = new Rectangle();
            srcRect.Width = Math.Min(img.Width, img.Height);
            srcRect.Height = srcRect.Width;
            
            // Example: 300x200 gives a 200 by 200 square at X = 50, so 50 columns are cut from
            // each side. A portrait image is trimmed top and bottom in the same way.
            if (img.Width > img.Height)
            {
                srcRect.X = (img.Width - img.Height) / 2;
                srcRect.Y = 0;
            }
            else if (img.Width < img.Height)
            {
                srcRect.X = 0;
                srcRect.Y = (img.Height - img.Width) / 2;
            }
            else
            {
                srcRect.X = 0;
                srcRect.Y = 0;
            }

            Rectangle destRect = new Rectangle(0, 0, imgResized.Width, imgResized.Height);
            g.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
            g.Dispose();

            MemoryStream outStream = new MemoryStream();
            imgResized.Save(outStream, imageCodecInfo, encoderParametersForUserIcon);
            byte[] data = outStream.ToArray();
            outStream.Close();

            imgResized.Dispose();
            img.Dispose();
            stream.Close();

            return data;
        }

        /// <summary>
        /// Runs a count query and then a First query. Returns null when no photo has the id.
        /// </summary>
        public Photo GetPhoto(DbLinqClassesDataContext context, Guid photoId)
        {
            IQueryable<Photo> photos = from p in context.Photos where p.PhotoId.Equals(photoId) select p;
            if (photos != null && photos.Count() > 0)
            {
                return photos.First();
            }
            return null;
        }

        /// <summary>
        /// The context created here stays referenced by the returned entity, and later changes to
        /// it can only be saved through that context.
        /// </summary>
        public Photo GetPhoto(Guid photoId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            return GetPhoto(context, photoId);
        }

        /// <summary>
        /// Does nothing for an unknown id. The comment deletions and the photo deletion are staged
        /// on one context and written by a single SubmitChanges.
        /// </summary>
        public void DeletePhoto(Guid photoId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo photo = GetPhoto(context, photoId);
            if (photo == null)
            {
                return;
            }

            CommentManager.Instance.DeleteComments(context, photo.Comments);

            context.Photos.DeleteOnSubmit(photo);
            context.SubmitChanges();
        }

        /// <summary>
        /// Only stages deletions, and the caller must submit. If photos is a deferred query, it is
        /// evaluated once by the loop and again by DeleteAllOnSubmit.
        /// </summary>
        public void DeletePhotos(DbLinqClassesDataContext context, IEnumerable<Photo> photos)
        {
            foreach (Photo photo in photos)
            {
                CommentManager.Instance.DeleteComments(context, photo.Comments);
            }
            context.Photos.DeleteAllOnSubmit(photos);
        }

        public IEnumerable<Photo> GetPhotos(Guid albumId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            return GetPhotos(context, albumId);
        }

        /// <summary>
        /// Returns an unexecuted query of the album's photos, oldest first. It runs each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<Photo> GetPhotos(DbLinqClassesDataContext context, Guid albumId)
        {
            IOrderedQueryable<Photo> photos = from photo in context.Photos
                                              where photo.AlbumId.Equals(albumId)
                                              orderby photo.PhotoCreationDate
                                              select photo;

            return photos;
        }

        public IEnumerable<Photo> GetPhotos(Guid albumId, int pageNumber, int pageSize)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            return GetPhotos(context, albumId, pageNumber, pageSize);
        }

        /// <summary>
        /// pageNumber starts at zero. With a pageSize of 10, page 0 returns rows 1 to 10 and page 2
        /// skips 20 rows and returns rows 21 to 30.
        /// </summary>
        public IEnumerable<Photo> GetPhotos(DbLinqClassesDataContext context, Guid albumId, int pageNumber, int pageSize)
        {
            return GetPhotos(context, albumId).Skip(pageNumber * pageSize).Take(pageSize);
        }

        /// <summary>
        /// GetPhoto is not checked for null, so an unknown id throws NullReferenceException before
        /// anything is saved or recorded.
        /// </summary>
        public void UpdatePhotoTitle(Guid photoId, string title)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo photo = GetPhoto(context, photoId);
            photo.PhotoTitle = title;
            context.SubmitChanges();

            ActionManager.Instance.AddPhotoTitleChange(photoId, title);
        }

        /// <summary>
        /// Same flow as UpdatePhotoTitle: stage the change, submit, then record the action.
        /// </summary>
        public void UpdatePhotoDescription(Guid photoId, string description)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo photo = GetPhoto(context, photoId);
            photo.PhotoDescription = description;
            context.SubmitChanges();

            ActionManager.Instance.AddPhotoDescriptionChange(photoId, description);
        }

        /// <summary>
        /// Applies the named effect to the stored full-size data and replaces both the full image
        /// and the thumbnail in place. Effects therefore build on any earlier ones. Re-resizing
        /// keeps the result within 640x480 and 200x150 even if the processor changes the size.
        /// </summary>
        public void SaveVisualEffect(Guid photoId, string veName)
        {
            IPhotoProcessor processor = ProcessorFactory.CreateProcessor(veName);
            Photo photo = GetPhoto(photoId);
            byte[] data = processor.Process(photo.PhotoData.ToArray());
            Image imgResized = ResizePhoto(data, MAX_WIDTH, MAX_HEIGHT);
            Image imgThumbnailResized = ResizePhoto(data, TH_MAX_WIDTH, TH_MAX_HEIGHT);
            MemoryStream stream = new MemoryStream();
            MemoryStream streamThumbnail = new MemoryStream();
            imgResized.Save(stream, imageCodecInfo, encoderParameters);
            imgThumbnailResized.Save(streamThumbnail, imageCodecInfo, encoderParameters);
            imgResized.Dispose();
            imgThumbnailResized.Dispose();
            // The photo read above belongs to a context created inside GetPhoto(Guid), which
            // cannot be reached here, so the write reloads the photo into a new context and
            // submits that one.
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo origPhoto = GetPhoto(context, photoId);
            origPhoto.PhotoData = new Binary(stream.ToArray());
            origPhoto.PhotoThumbnailData = new Binary(streamThumbnail.ToArray());
            context.SubmitChanges();
        }

        /// <summary>
        /// Stores the processed image as a new photo in the same album with the same title, through
        /// SavePhoto. That submits and records an upload, and the original photo is left unchanged.
        /// </summary>
        public void SaveVisualEffectAs(Guid photoId, string veName)
        {
            IPhotoProcessor processor = ProcessorFactory.CreateProcessor(veName);
            Photo photo = GetPhoto(photoId);
            byte[] data = processor.Process(photo.PhotoData.ToArray());
            SavePhoto(photo.AlbumId, photo.PhotoTitle, data);
        }

        /// <summary>
        /// Looks up the owner of the photo's album through navigation properties. Returns
        /// Guid.Empty for an empty id or when there is not exactly one match.
        /// </summary>
        public Guid GetUserId(Guid photoId)
        {
            if (photoId.Equals(Guid.Empty))
            {
                return Guid.Empty;
            }

            DbLinqClassesDataContext context = new DbLinqClassesDataContext();

            IQueryable<Guid> guids = from photo in context.Photos
                                     where photo.PhotoId.Equals(photoId)
                                     select photo.Album.UserId;
            if (guids == null || guids.Count() != 1)
            {
                return Guid.Empty;
            }

            return guids.First();
        }

        /// <summary>
        /// Same lookup as GetUserId but returns the user name, with string.Empty standing for no
        /// result.
        /// </summary>
        public string GetUserName(Guid photoId)
        {
            if (photoId.Equals(Guid.Empty))
            {
                return string.Empty;
            }

            DbLinqClassesDataContext context = new DbLinqClassesDataContext();

            IQueryable<string> userNames = from photo in context.Photos
                                           where photo.PhotoId.Equals(photoId)
                                           select photo.Album.User.UserName;
            if (userNames == null || userNames.Count() != 1)
            {
                return string.Empty;
            }

            return userNames.First();
        }

        /// <summary>
        /// Returns null for an empty id or when there is not exactly one match. The User is
        /// attached to the context created here.
        /// </summary>
        public User GetUser(Guid photoId)
        {
            if (photoId.Equals(Guid.Empty))
            {
                return null;
            }

            DbLinqClassesDataContext context = new DbLinqClassesDataContext();

            IQueryable<User> users = from photo in context.Photos
                                     where photo.PhotoId.Equals(photoId)
                                     select photo.Album.User;
            if (users == null || users.Count() != 1)
            {
                return null;
            }

            return users.Single();
        }

        /// <summary>
        /// Does nothing if the photo is missing or is already the cover. It clears the flag on
        /// every other cover in the same album and then sets it here, so this method leaves at most
        /// one cover per album.
        /// </summary>
        public void SetAsCover(Guid photoId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo photo = GetPhoto(context, photoId);
            if (photo == null || photo.IsAlbumCover)
            {
                return;
            }

            //Find all other album covers on album and remove their cover setting
            IQueryable<Photo> coverPhotos = from p in context.Photos
                                            where p.AlbumId.Equals(photo.AlbumId) && p.IsAlbumCover
                                            select p;

            foreach (Photo p in coverPhotos)
            {
                p.IsAlbumCover = false;
            }

            //Set this photo as album cover
            photo.IsAlbumCover = true;
            // A single SubmitChanges writes the cleared flags and the new cover together.
            context.SubmitChanges();
        }

        /// <summary>
        /// Newest photos across all albums. Unlike GetPromotedPhotos, it does not filter banned
        /// photos. The query runs when the caller enumerates it.
        /// </summary>
        public IEnumerable<Photo> GetLatestUploadedPhotos(int count)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            var photos = (from p in context.Photos orderby p.PhotoCreationDate descending select p);
            return photos.Take(count);
        }

        /// <summary>
        /// Scales the image into 160x120 and draws it on a canvas 4 pixels larger, for example
        /// 164x124. Two silver outlines offset by 2 and 4 pixels are drawn first, the inner area is
        /// refilled white, and the photo is drawn last at the origin. Only the right and bottom
        /// edges of the outlines stay visible, so they look like stacked prints behind the photo.
        /// </summary>
        public byte[] PaintAlbumCover(byte[] data)
        {
            Image origImg = ResizePhoto(data, AC_MAX_WIDTH, AC_MAX_HEIGHT);
            int width = origImg.Width;
            int height = origImg.Height;

            Bitmap img = new Bitmap(width + 4, height + 4);
            Graphics g = Graphics.FromImage(img);

            g.FillRectangle(Brushes.White, 0, 0, width + 4, height + 4);
            g.DrawRectangle(Pens.Silver, 4, 4, width - 1, height - 1);
            g.DrawRectangle(Pens.Silver, 2, 2, width - 1, height - 1);
            // Clears the inside of the inner outline, which hides the part of the outer outline
            // that crosses it.
            g.FillRectangle(Brushes.White, 3, 3, width - 2, height - 2);
            g.DrawImage(origImg, 0, 0, width, height);

            MemoryStream stream = new MemoryStream();
            img.Save(stream, imageCodecInfo, encoderParameters);
            byte[] fileData = stream.ToArray();
            stream.Close();

            g.Dispose();
            img.Dispose();
            origImg.Dispose();

            return fileData;
        }

        /// <summary>
        /// Toggles the banned flag. An unknown id throws NullReferenceException.
        /// </summary>
        public void BanUnbanPhoto(Guid photoId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo photo = GetPhoto(context, photoId);
            photo.IsBanned = !photo.IsBanned;
            context.SubmitChanges();
        }

        /// <summary>
        /// Toggles the promoted flag. The photo is not checked for null, as in BanUnbanPhoto.
        /// </summary>
        public void PromoteDemotePhoto(Guid photoId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Photo photo = GetPhoto(context, photoId);
            photo.IsPromoted = !photo.IsPromoted;
            context.SubmitChanges();
        }

        /// <summary>
        /// Up to count promoted photos that are not banned, newest first.
        /// </summary>
        public IEnumerable<Photo> GetPromotedPhotos(int count)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            var photos = (from p in context.Photos where p.IsPromoted && !p.IsBanned orderby p.PhotoCreationDate descending select p).Take(count);
            return photos;
        }
    }

    /// <summary>
    /// Thrown by the static constructor when no JPEG encoder is installed.
    /// </summary>
    public class EncoderNotFoundException: System.Exception
    {
        public EncoderNotFoundException()
        {
        }
    }

    /// <summary>
    /// One-letter string codes, each named for a kind of image such as full size, thumbnail or user
    /// icon.
    /// </summary>
    public class PhotoTypes
    {
        public const string FullSize = "f";
        public const string Thumbnail = "t";
        public const string SmallThumbnail = "s";
        public const string AlbumCover = "a";
        public const string PostPadCanvas = "p";
        public const string Captcha = "c";
        public const string UserIcon = "u";
    }
}
