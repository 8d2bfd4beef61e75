/*
 * Writes audit records to the Actions table through a LINQ to SQL data context. The one shared
 * instance has a method per event kind. Each picks an ActionTypes code and places its arguments
 * into up to three data slots. The private four-argument Add then opens a fresh context, queues
 * one row through the context overload and submits it at once. Every row gets a new Guid, the
 * caller's IP address and a UTC timestamp, and Delete purges rows older than a given time.
 */
using System;
using System.Linq;
using System.Web;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class ActionManager
    {
        private static readonly ActionManager _instance;

        static ActionManager()
        {
            _instance = new ActionManager();
        }

        private ActionManager()
        {
        }

        public static ActionManager Instance {
            get { return _instance; }
        }

        /// <summary>
        /// Only queues the insert, so nothing is written until the caller submits the context. It
        /// reads the IP from HttpContext.Current, so it must run inside a web request.
        /// </summary>
        private void Add(DataClassesUADataContext context, string type, string data1, string data2, string data3)
        {
            var action = new DbAccess.Action
                        {
                            Id = Guid.NewGuid(),
                            IpAddress = HttpContext.Current.Request.UserHostAddress,
                            ActionType = type,
                            ActionData1 = data1,
                            ActionData2 = data2,
                            ActionData3 = data3,
                            ActionTime = DateTime.UtcNow
                        };
            context.Actions.InsertOnSubmit(action);
        }

        /// <summary>
        /// Opens its own context and submits immediately, so every logged action is a separate
        /// database write.
        /// </summary>
        private void Add(string type, string data1, string data2, string data3)
        {
            var context = new DataClassesUADataContext();
            Add(context, type, data1, data2, data3);
            context.SubmitChanges();
        }

        public void AddLoginSuccess(string userName)
        {
            Add(ActionTypes.LoginSuccess, userName, null, null);
        }

        public void AddLoginFailure(string badUserName)
        {
            Add(ActionTypes.LoginFailure, badUserName, null, null);
        }

        public void AddPhotoUpload(Guid photoId, string photoTitle)
        {
            Add(ActionTypes.PhotoUpload, photoId.ToString(), photoTitle, null);
        }

        public void AddPhotoTitleChange(Guid photoId, string photoTitle)
        {
            Add(ActionTypes.PhotoTitleChange, photoId.ToString(), photoTitle, null);
        }

        public void AddPhotoDescriptionChange(Guid photoId, string photoDescription)
        {
            Add(ActionTypes.PhotoDescriptionChange, photoId.ToString(), photoDescription, null);
        }

        public void AddPasswordChange(string userName)
        {
            Add(ActionTypes.PasswordChange, userName, null, null);
        }

        public void AddEmailChange(string userName, string newEmail)
        {
            Add(ActionTypes.EmailChange, userName, newEmail, null);
        }

        /// <summary>
        /// Unlike the photo actions, the comment text goes in the first slot and the photo id in
        /// the second.
        /// </summary>
        public void AddComment(string comment, Guid photoId)
        {
            Add(ActionTypes.Comment, comment, photoId.ToString(), null);
        }

        public void AddUserRegisteration(string userName)
        {
            Add(ActionTypes.UserRegisteration, userName, null, null);
        }

        public void AddPasswordRecoveryEmailSent(string userName, string email)
        {
            Add(ActionTypes.PasswordRecoveryEmailSent, userName, email, null);
        }

        /// <summary>
        /// A null exception, a null URL and empty messages all end up as empty strings, not null.
        /// Only the first inner exception's message is kept. Example: an exception "A" wrapping one
        /// with "B", with url null, stores "A", "B" and "".
        /// </summary>
        public void AddApplicationError(Exception exception, string url)
        {
            string data1 = string.Empty;
            string data2 = string.Empty;

            if (url == null)
            {
                url = string.Empty;
            }

            if (exception != null)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    data1 = exception.Message;
                }

                if (exception.InnerException != null && !string.IsNullOrEmpty(exception.InnerException.Message))
                {
                    data2 = exception.InnerException.Message;
                }
            }

            Add(ActionTypes.ApplicationError, data1, data2, url);
        }

        /// <summary>
        /// Removes every action whose ActionTime is strictly earlier than timeline. Rows are
        /// stamped with DateTime.UtcNow, so timeline should be a UTC time too.
        /// </summary>
        public void Delete(DateTime timeline)
        {
            var context = new DataClassesUADataContext();
            var q = from a in context.Actions
                    where a.ActionTime.CompareTo(timeline) < 0
                    select a;
            context.Actions.DeleteAllOnSubmit(q);
            context.SubmitChanges();
        }
    }
}
