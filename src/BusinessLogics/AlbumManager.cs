/*
 * Reads and writes photo albums through LINQ to SQL data contexts, exposed as one shared instance
 * that holds no state. Most methods open their own DbLinqClassesDataContext, and the ones that
 * write commit it with SubmitChanges. The overloads that take a context let several changes share
 * one commit, as DeleteAlbum does with PhotoManager and CreateNewAlbum does with UserManager's
 * lookup. Lookups report a missing album with null, Guid.Empty, DateTime.MinValue or -1 rather
 * than throwing, while the update methods assume the album exists.
 */
using System;
using System.Data.Linq;
using System.Linq;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class AlbumManager
    {
        private static readonly AlbumManager _instance;

        /// <summary>
        /// Runs once per application domain; the instance has no fields, so every request shares it
        /// without sharing data.
        /// </summary>
        static AlbumManager()
        {
            _instance = new AlbumManager();
        }

        private AlbumManager() { }

        public static AlbumManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The album returned is tracked by the given context, so edits to it are saved by that
        /// context's SubmitChanges; null when no row matches.
        /// </summary>
        public Album GetAlbum(DbLinqClassesDataContext context, Guid albumId)
        {
            var query = context.Albums.Where(a => a.AlbumId.Equals(albumId));

            if (query != null && query.Count() > 0)
            {
                return query.First();
            }

            return null;
        }

        /// <summary>
        /// The album comes back tracked by a context the caller cannot reach, so edits to it cannot
        /// be submitted through this overload.
        /// </summary>
        public Album GetAlbum(Guid albumId)
        {
            var context = new DbLinqClassesDataContext();
            return GetAlbum(context, albumId);
        }

        public Guid CreateNewAlbum(Guid userId, string albumTitle, string albumDescription)
        {
            // Create a new Album object
            var context = new DbLinqClassesDataContext();
            // Looking the user up on this same context lets the new album be attached to that user
            // and committed together.
            User user = UserManager.Instance.GetUser(context, userId);

            if (user == null)
            {
                // A missing user writes nothing and yields Guid.Empty, which callers treat as
                // failure.
                return Guid.Empty;
            }

            Album album = new Album();
            album.AlbumId = Guid.NewGuid();
            album.AlbumTitle = albumTitle;
            album.AlbumDescription = albumDescription;
            album.AlbumCreationDate = DateTime.UtcNow;

            // Adding through the user's Albums association lets LINQ to SQL fill in the album's
            // owner key on submit; the modification date stays unset until a later update.
            user.Albums.Add(album);
            context.SubmitChanges();

            return album.AlbumId;
        }

        public Guid DeleteAlbum(Guid albumId)
        {
            var context = new DbLinqClassesDataContext();

            Album deleted = GetAlbum(context, albumId);

            if (deleted == null)
            {
                return Guid.Empty;
            }

            // Delete corresponding photo objects
            PhotoManager.Instance.DeletePhotos(context, deleted.Photos);

            context.Albums.DeleteOnSubmit(deleted);
            context.SubmitChanges();

            return deleted.AlbumId;
        }

        public IQueryable<Album> GetAlbums(DbLinqClassesDataContext context, Guid userId)
        {
            // Deferred query ordered newest first; nothing is read until it is enumerated.
            var query = context.Albums.Where(a => a.UserId.Equals(userId)).OrderByDescending(a => a.AlbumCreationDate);
            return query;
        }

        public IQueryable<Album> GetAlbums(Guid userId)
        {
            // The query stays bound to this new context and runs against it when the caller
            // enumerates it.
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            return GetAlbums(context, userId);
        }

        public void UpdateAlbum(Guid albumId, string albumTitle, string albumDescription)
        {
            var context = new DbLinqClassesDataContext();

            // Requires an existing album: GetAlbum returns null otherwise and the property write
            // throws NullReferenceException.
            Album updated = GetAlbum(context, albumId);
            updated.AlbumTitle = albumTitle;
            updated.AlbumDescription = albumDescription;
            updated.AlbumModificationDate = DateTime.UtcNow;

            context.SubmitChanges();
        }

        public void UpdateAlbumTitle(Guid albumId, string title)
        {
            var context = new DbLinqClassesDataContext();

            Album updated = GetAlbum(context, albumId);
            updated.AlbumTitle = title;
            updated.AlbumModificationDate = DateTime.UtcNow;

            context.SubmitChanges();
        }

        public void UpdateAlbumDescription(Guid albumId, string description)
        {
            var context = new DbLinqClassesDataContext();

            Album updated = GetAlbum(context, albumId);
            updated.AlbumDescription = description;
            updated.AlbumModificationDate = DateTime.UtcNow;

            context.SubmitChanges();
        }

        /// <summary>
        /// Changes the tracked entity only; the caller must call SubmitChanges on the same context,
        /// as the overload below does.
        /// </summary>
        public void UpdateModificationDate(DbLinqClassesDataContext context, Guid albumId)
        {
            Album updated = GetAlbum(context, albumId);
            updated.AlbumModificationDate = DateTime.UtcNow;
        }

        public void UpdateModificationDate(Guid albumId)
        {
            var context = new DbLinqClassesDataContext();
            UpdateModificationDate(context, albumId);
            context.SubmitChanges();
        }

        public Guid GetUserId(Guid albumId)
        {
            if (albumId.Equals(Guid.Empty))
            {
                return Guid.Empty;
            }

            var context = new DbLinqClassesDataContext();

            var query = context.Albums.Where(album => album.AlbumId.Equals(albumId)).Select(album => album.UserId);

            // Exactly one matching row is required; zero or several yield Guid.Empty.
            if (query == null || query.Count() != 1)
            {
                return Guid.Empty;
            }

            return query.First();
        }

        public User GetUser(Guid albumId)
        {
            if (albumId.Equals(Guid.Empty))
            {
                return null;
            }

            var context = new DbLinqClassesDataContext();

            // Projects the owner through the album's User association, so only the owning user
            // comes back.
            var query = context.Albums.Where(album => album.AlbumId.Equals(albumId)).Select(album => album.User);

            if (query == null || query.Count() != 1)
            {
                return null;
            }

            return query.Single();
        }

        /// <summary>
        /// Get the last modification date of the album photos, 
        /// or DateTime.MinValue if the corresponding album does not exist
        /// </summary>
        public DateTime GetLastModificationDate(Guid albumId)
        {
            var context = new DbLinqClassesDataContext();

            var query = context.Albums.Where(album => album.AlbumId.Equals(albumId)).Select(album => album.AlbumModificationDate);

            // Null both when no album matches and when the album has never been modified, so both
            // cases end as DateTime.MinValue.
            DateTime? result = query.FirstOrDefault();
            if (result.HasValue)
            {
                return result.Value;
            }

            return DateTime.MinValue;
        }

        public Guid GetAlbumCover(Guid albumId)
        {
            var context = new DbLinqClassesDataContext();

            // An explicitly flagged cover photo wins; if several are flagged, the first one
            // returned is used.
            var query = context.Photos.Where(photo => photo.AlbumId.Equals(albumId) && photo.IsAlbumCover).Select(photo => photo.PhotoId);

            if (query != null && query.Count() > 0)
            {
                return query.First();
            }

            Album album = GetAlbum(context, albumId);

            // Fallback when nothing is flagged: the album's first photo in association order, with
            // no ordering applied; an album with no photos yields Guid.Empty.
            if (album != null && album.Photos != null && album.Photos.Count() > 0)
            {
                return album.Photos.First().PhotoId;
            }
            
            return Guid.Empty;
        }

        /// <summary>
        /// Gets the album index offset by the user id. 0 is the newest album.
        /// -1 is returned if the album is not found
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="albumId">album id</param>
        /// <returns>album index offset by the user id</returns>
        public int GetAlbumIndex(Guid userId, Guid albumId)
        {
            var context = new DbLinqClassesDataContext();
            // Same newest-first order as GetAlbums, so the index matches a position in that list.
            // Example: with three albums, the oldest is at index 2.
            var query = context.Albums.Where(a => a.UserId.Equals(userId)).OrderByDescending(a => a.AlbumCreationDate).Select(a => a.AlbumId);

            int i = 0;
            foreach (var id in query)
            {
                if (id.Equals(albumId))
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        public void SetUnsetRecommendation(Guid albumId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            Album album = GetAlbum(context, albumId);
            // Flips the flag in place, so a recommended album becomes unrecommended and the
            // reverse; the album must exist.
            album.Recommended = !album.Recommended;
            context.SubmitChanges();
        }

        public Album GetRecommendedAlbum()
        {
            var context = new DbLinqClassesDataContext();
            var query = context.Albums.Where(a => a.Recommended == true);

            if (query == null || query.Count() == 0)
            {
                return null;
            }

            Random r = new Random();
            // Random.Next excludes its upper bound, so with three recommended albums it skips 0, 1
            // or 2 rows and one of the three is returned.
            return query.Skip(r.Next(0, query.Count())).First();
        }
    }
}
