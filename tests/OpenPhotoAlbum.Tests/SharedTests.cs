/*
 * Drives the running site over HTTP through Browser, against the site that the "site" collection
 * fixture starts. Users, albums and photos are created directly through the managers, which reach
 * the same database as the site. The tests cover album paging, photo order and page rendering, and
 * captcha-checked comments that only the photo owner may delete. The constructor sets an
 * HttpContext before each test, so direct manager calls have a request to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>The public pages and the services their scripts call, over HTTP.</summary>
    [Collection("site")]
    public class SharedTests
    {
        /// <summary>
        /// Service results arrive as JSON strings and are decoded with this serializer.
        /// </summary>
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        /// <summary>
        /// Taking SiteFixture makes xUnit start the site once for the collection before the first
        /// test. xUnit builds a new instance per test, so the context is reset every time.
        /// </summary>
        public SharedTests(SiteFixture site)
        {
            SiteFixture.SetHttpContext();
        }

        private static List<Dictionary<string, object>> Items(object json)
        {
            // A null result counts as no items and gives an empty list. Otherwise the string is a
            // JSON array of objects keyed by property name.
            return json == null ? new List<Dictionary<string, object>>() : Json.Deserialize<List<Dictionary<string, object>>>((string)json);
        }

        private static Guid[] NewAlbums(Guid userId, int count)
        {
            Guid[] albums = new Guid[count];
            for (int i = 0; i < count; i++)
            {
                albums[i] = AlbumManager.Instance.CreateNewAlbum(userId, "album " + i, "description");
                // The pause keeps successive albums from sharing a timestamp. The paging
                // assertions below depend on their creation order.
                Thread.Sleep(10);
            }
            return albums;
        }

        [Fact]
        public void AlbumsArePagedFourToAListPage()
        {
            Guid userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", null);
            Guid[] albums = NewAlbums(userId, 5);
            Browser browser = new Browser();
            // With isAlbumList false, page 1 holds all five albums. With true, list pages hold
            // four each, so five albums give two pages, and the oldest, albums[0], is alone on
            // page 2.
            Assert.Equal(5, Items(browser.Call("/Shared/Albums.asmx", "GetAlbums", new { userId = userId, pageNumber = 1, isAlbumList = false })).Count);
            List<Dictionary<string, object>> secondPage = Items(browser.Call("/Shared/Albums.asmx", "GetAlbums", new { userId = userId, pageNumber = 2, isAlbumList = true }));
            Assert.Equal(albums[0].ToString(), secondPage.Single()["Id"]);
            Assert.Equal(2, browser.Call("/Shared/Albums.asmx", "GetTotalPages", new { userId = userId, isAlbumList = true }));
            // The page lookup agrees: the oldest album is on page 2 and the newest, albums[4], on
            // page 1.
            Assert.Equal(2, browser.Call("/Shared/Albums.asmx", "GetPageNumberOfAlbumInList", new { userId = userId, albumId = albums[0] }));
            Assert.Equal(1, browser.Call("/Shared/Albums.asmx", "GetPageNumberOfAlbumInList", new { userId = userId, albumId = albums[4] }));
        }

        [Fact]
        public void PhotosAreListedInUploadOrder()
        {
            Guid userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", null);
            Guid[] albums = NewAlbums(userId, 2);
            Guid first = PhotoManager.Instance.SavePhoto(albums[0], "first", RulesTests.Jpeg(50, 50));
            // The pause orders the two uploads. GetPhotos lists the older photo first, the
            // opposite of the album list.
            Thread.Sleep(10);
            Guid second = PhotoManager.Instance.SavePhoto(albums[0], "second", RulesTests.Jpeg(50, 50));
            Browser browser = new Browser();
            Assert.Equal(new[] { first.ToString(), second.ToString() },
                Items(browser.Call("/Shared/Photos.asmx", "GetPhotos", new { albumId = albums[0] })).Select(p => (string)p["Id"]).ToArray());
            // An album with no photos yields an empty list.
            Assert.Empty(Items(browser.Call("/Shared/Photos.asmx", "GetPhotos", new { albumId = albums[1] })));

            string name = UserManager.Instance.GetUser(userId).UserName;
            // Home, Album and Photo take the user, album and photo id in the i, a and p query
            // parameters.
            Assert.Contains(name, browser.Get("/Shared/Home.aspx?i=" + userId));
            Assert.Contains("album 0", browser.Get("/Shared/Album.aspx?a=" + albums[0]));
            string photoPage = browser.Get("/Shared/Photo.aspx?p=" + second);
            Assert.Contains("<h3>second</h3>", photoPage);
            Assert.Contains(name, photoPage);

            PhotoManager.Instance.DeletePhoto(second);
            // A deleted photo and an unknown user both still produce a page, whose text names the
            // exception.
            Assert.Contains("PhotoNotFoundException", browser.Get("/Shared/Photo.aspx?p=" + second));
            Assert.Contains("UserNotFoundException", browser.Get("/Shared/Home.aspx?i=" + Guid.NewGuid()));
        }

        /// <summary>Answers a new captcha and submits the comment; returns the submitted arguments.</summary>
        private static object Comment(Browser browser, Guid photoId, string content, int offset = 0)
        {
            Dictionary<string, object> captcha = Json.Deserialize<Dictionary<string, object>>((string)browser.Call("/Shared/Captcha.asmx", "GenerateCaptchaData", new { }));
            // Decrypting works because the test reads the same captcha key as the site. A non-zero
            // offset makes the answer wrong.
            int answer = CaptchaDataServices.Instance.Decrypt((string)captcha["Data"]) + offset;
            // The photo id and the answer go as strings, and the captcha data goes back unchanged.
            object arguments = new { photoId = photoId.ToString(), content = content, captchaValue = answer.ToString(), captchaData = captcha["Data"] };
            browser.Call("/Shared/Comments.asmx", "SubmitComment", arguments);
            // The arguments are returned so a test can submit exactly the same captcha again.
            return arguments;
        }

        [Fact]
        public void CommentsAreWrittenWithACaptchaAndDeletedByTheOwner()
        {
            string ownerName = AccountTests.NewName();
            Guid ownerId = UserManager.Instance.CreateNewUser(ownerName, "secret", null);
            Guid photoId = PhotoManager.Instance.SavePhoto(NewAlbums(ownerId, 1)[0], "photo", RulesTests.Jpeg(50, 50));
            string writerName = AccountTests.NewName();
            UserManager.Instance.CreateNewUser(writerName, "secret", null);

            Browser anonymous = new Browser();
            object first = Comment(anonymous, photoId, "first");
            // Resubmitting an already answered captcha is refused with "Wrong captcha value.".
            // Browser reports a service error as InvalidOperationException.
            Assert.Contains("Wrong captcha value.", Assert.Throws<InvalidOperationException>(() => anonymous.Call("/Shared/Comments.asmx", "SubmitComment", first)).Message);
            Thread.Sleep(10);
            Browser writer = new Browser();
            AccountTests.LogIn(writer, writerName, "secret");
            // The writer is logged in, so this comment carries a user name and link instead of the
            // anonymous name.
            Comment(writer, photoId, "second");
            // An offset of 1 makes the answer wrong, so "third" is never stored.
            Exception wrong = Assert.Throws<InvalidOperationException>(() => Comment(anonymous, photoId, "third", 1));
            Assert.Contains("Wrong captcha value.", wrong.Message);

            List<Dictionary<string, object>> comments = Items(anonymous.Call("/Shared/Comments.asmx", "GetComments", new { photoId = photoId.ToString() }));
            // Only two comments exist, listed newest first.
            Assert.Equal(new[] { "second", "first" }, comments.Select(c => (string)c["Comment"]).ToArray());
            Assert.Equal(writerName, comments[0]["Name"]);
            Assert.Contains("u=" + writerName, (string)comments[0]["Link"]);
            // The anonymous comment gets the text that AccountTests.Text returns for
            // Comments_AnonymousUser.
            Assert.Equal(AccountTests.Text("Comments_AnonymousUser"), comments[1]["Name"]);

            // Writing a comment does not allow deleting another one: the writer does not own the
            // photo, so the call fails with OwnerValidationFailureException.
            Exception refused = Assert.Throws<InvalidOperationException>(() => writer.Call("/My/Comments.asmx", "DeleteComment", new { commentId = comments[1]["Id"] }));
            Assert.Contains("OwnerValidationFailureException", refused.Message);
            Browser owner = new Browser();
            AccountTests.LogIn(owner, ownerName, "secret");
            // The photo owner may delete a comment someone else wrote. The result is read straight
            // from CommentManager.
            owner.Call("/My/Comments.asmx", "DeleteComment", new { commentId = comments[1]["Id"] });
            Assert.Equal(new[] { "second" }, CommentManager.Instance.GetComments(photoId).Select(c => c.CommentContent).ToArray());
        }
    }
}
