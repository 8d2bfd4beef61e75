/*
 * Reads, adds and deletes photo comments through LINQ to SQL, and is used through one shared
 * instance. Most methods open their own data context. The GetComments and DeleteComments overloads
 * that take a context let a caller load comments and mark them for deletion in that one context
 * before submitting. Adding a comment also records an action through ActionManager once the insert
 * has been saved.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class CommentManager
    {
        /// <summary>
        /// The constructor is private, so the static field below holds the only instance.
        /// </summary>
        private CommentManager()
        {
        }
        private static readonly CommentManager _instance = new CommentManager();
        public static CommentManager Instance { get { return _instance; } }

        /// <summary>
        /// Follows the links from comment to photo to album to user and returns that user's name;
        /// First throws InvalidOperationException when no comment has the id.
        /// </summary>
        public string GetCommentOwner(Guid commentId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            IQueryable<string> queryResults = from c in context.Comments
                                              where c.CommentId.Equals(commentId)
                                              select c.Photo.Album.User.UserName;

            return queryResults.First();
        }

        public IEnumerable<Comment> GetComments(Guid photoId)
        {
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();

            // The returned query runs only when enumerated, against the context created just
            // above.
            return GetComments(context, photoId);
        }

        public IEnumerable<Comment> GetComments(DbLinqClassesDataContext context, Guid photoId)
        {
            // Newest comments come first; the result is a deferred query, so each enumeration
            // queries the database again.
            IOrderedQueryable<Comment> queryResults = from c in context.Comments
                                                      where c.PhotoId.Equals(photoId)
                                                      orderby c.CommentDateTime descending
                                                      select c;
            return queryResults;
        }

        public void AddComment(Guid? userId, Guid photoId, DateTime dateTime, string ipAddress, string content)
        {
            Comment comment = new Comment();
            // Each comment gets a new random id; userId may be null for an anonymous commenter.
            comment.CommentId = Guid.NewGuid();
            comment.UserId = userId;
            comment.PhotoId = photoId;
            comment.CommentDateTime = dateTime;
            comment.IpAddress = ipAddress;
            comment.CommentContent = content;

            DbLinqClassesDataContext dc = new DbLinqClassesDataContext();
            dc.Comments.InsertOnSubmit(comment);
            dc.SubmitChanges();

            // The action is recorded only after the insert is saved; if SubmitChanges throws, no
            // action is added.
            ActionManager.Instance.AddComment(content, photoId);
        }

        public void DeleteComment(Guid commentId)
        {
            DbLinqClassesDataContext dc = new DbLinqClassesDataContext();
            IQueryable<Comment> queryResults = from c in dc.Comments
                                               where c.CommentId.Equals(commentId)
                                               select c;
            // An unknown id returns quietly; Count and First each run a separate query.
            if (queryResults == null || queryResults.Count() == 0)
            {
                return;
            }

            dc.Comments.DeleteOnSubmit(queryResults.First());
            dc.SubmitChanges();
        }

        /// <summary>
        /// Only marks the comments for deletion; nothing is removed until the caller calls
        /// SubmitChanges on this context. The comments must be tracked by this context, for example
        /// loaded with the GetComments overload that takes the same context.
        /// </summary>
        public void DeleteComments(DbLinqClassesDataContext context, IEnumerable<Comment> comments)
        {
            context.Comments.DeleteAllOnSubmit(comments);
        }
    }
}
