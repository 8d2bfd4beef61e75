/*
 * A script-callable web service that lists a photo's comments as JSON and accepts new ones.
 * GetComments turns each stored comment into a CommentDisplayItem holding an icon URL, a display
 * name and profile link, HTML-encoded text and a relative time, then serializes the list.
 * SubmitComment checks the captcha answer against the encrypted captcha data and marks that data
 * used. It then stores the comment under the signed-in user, or as anonymous.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;
using System.Web;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.Resources;
using System.Web.Script.Serialization;

namespace OpenPhotoAlbum.Shared
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class Comments : AlbumWebService
    {
        /// <summary>
        /// The same message is used for an unparsable answer and for a wrong or already used
        /// captcha, so the caller cannot tell these cases apart.
        /// </summary>
        public const string WRONG_CAPTCHA_VALUE = "Wrong captcha value.";

        [WebMethod]
        public string GetComments(string photoId)
        {
            // Describes a past time relative to now with localized phrases, from years ago down to
            // just now.
            TimePointDescriber tpDescriber = new TimePointDescriber(
                        Strings.TimePoint_Format_YearsAgo,
                        Strings.TimePoint_Format_YearAgo,
                        Strings.TimePoint_Format_MonthsAgo,
                        Strings.TimePoint_Format_MonthAgo,
                        Strings.TimePoint_Format_WeeksAgo,
                        Strings.TimePoint_Format_WeekAgo,
                        Strings.TimePoint_Format_DaysAgo,
                        Strings.TimePoint_Format_DayAgo,
                        Strings.TimePoint_Format_HoursAgo,
                        Strings.TimePoint_Format_HourAgo,
                        Strings.TimePoint_Format_MinutesAgo,
                        Strings.TimePoint_Format_JustNow);
            // Throws on an id that is not a Guid; the comments come back newest first.
            Guid pid = new Guid(photoId);
            IEnumerable<Comment> comments = CommentManager.Instance.GetComments(pid);

            List<CommentDisplayItem> commentItems = new List<CommentDisplayItem>();
            CommentDisplayItem commentItem;
            foreach (Comment comment in comments)
            {
                commentItem = new CommentDisplayItem();
                commentItem.Id = comment.CommentId.ToString();
                // The nullable user id is passed as is, including null for an anonymous comment.
                commentItem.Icon = UrlContext.BuildPhotoPipeUserIconUrl(comment.UserId);
                // Comments with no user show the localized anonymous name and an empty link.
                if (comment.User == null)
                {
                    commentItem.Name = Strings.Comments_AnonymousUser;
                    commentItem.Link = string.Empty;
                }
                else
                {
                    commentItem.Name = comment.User.UserName;
                    commentItem.Link = UrlContext.BuildSharedHomeUrl(comment.User.UserName);
                }
                // Encoding comes first, so markup typed by users is escaped while the line-break
                // tags added next stay as HTML. Only the exact Environment.NewLine sequence is
                // replaced; for example, a<b followed by \r\n and c becomes a&lt;b<BR />c on
                // Windows.
                commentItem.Comment = HttpUtility.HtmlEncode(comment.CommentContent);
                commentItem.Comment = commentItem.Comment.Replace(Environment.NewLine, "<BR />");
                commentItem.Time = tpDescriber.Describe(comment.CommentDateTime);
                commentItems.Add(commentItem);
            }

            JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
            return javaScriptSerializer.Serialize(commentItems);
        }

        [WebMethod]
        public void SubmitComment(string photoId, string content, string captchaValue, string captchaData)
        {
            int iCaptchaValue;
            try
            {
                // int.Parse rejects text such as 12a and values beyond the Int32 range, and both
                // map to the generic captcha message. A null answer raises ArgumentNullException,
                // which is not caught here.
                iCaptchaValue = int.Parse(captchaValue);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                throw new Exception(WRONG_CAPTCHA_VALUE);
            }

            // A solved captcha is good for one comment.
            if (CaptchaDataServices.Instance.Decrypt(captchaData) != iCaptchaValue || !CaptchaDataServices.Instance.MarkUsed(captchaData))
            {
                // Because || short-circuits, MarkUsed runs only after the answer matches, so a
                // wrong guess leaves the captcha data unused; a false result from MarkUsed rejects
                // an answer that was already used.
                throw new Exception(WRONG_CAPTCHA_VALUE);
            }

            // The identity name is used as the email for the user lookup; an empty name means an
            // anonymous post with a null user id.
            string email = HttpContext.Current.User.Identity.Name;
            if (!string.IsNullOrEmpty(email))
            {
                User user = UserManager.Instance.GetUser(email);
                // Both branches store the current UTC time and the client address reported by the
                // request.
                CommentManager.Instance.AddComment(user.UserId, new Guid(photoId), DateTime.UtcNow, HttpContext.Current.Request.UserHostAddress, content);
            }
            else
            {
                CommentManager.Instance.AddComment(null, new Guid(photoId), DateTime.UtcNow, HttpContext.Current.Request.UserHostAddress, content);
            }
        }
    }

    /// <summary>
    /// The shape of each JSON entry returned by GetComments; every value is a preformatted string.
    /// </summary>
    public class CommentDisplayItem
    {
        public string Id { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public string Link { get; set; }
        public string Comment { get; set; }
        public string Time { get; set; }
    }
}
