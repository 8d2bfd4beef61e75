/*
 * Drives the signed-in member pages and their script services end to end: album creation and
 * editing, photo upload, cover and delete, the photo page's effects, and the settings page.
 * SignedIn creates a fresh user and a logged-in Browser, so every test has its own account. A
 * second signed-in browser checks that another member's changes are refused. Each postback follows
 * a Get of the same page, because PostBack, Name and Target read the last fetched HTML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using OpenPhotoAlbum.BusinessLogics;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>The member pages and services, signed in, over HTTP.</summary>
    [Collection("site")]
    public class MemberTests
    {
        public MemberTests(SiteFixture site)
        {
            SiteFixture.SetHttpContext();
        }

        /// <summary>
        /// The login runs through this browser, so its auth cookie stays in the browser's
        /// container.
        /// </summary>
        private static Browser SignedIn(out Guid userId)
        {
            string name = AccountTests.NewName();
            userId = UserManager.Instance.CreateNewUser(name, "secret", null);
            Browser browser = new Browser();
            AccountTests.LogIn(browser, name, "secret");
            return browser;
        }

        private static string AlbumPage(Guid albumId)
        {
            return "/My/Album.aspx?hp=0&a=" + albumId + "&at=album&ap=0";
        }

        /// <summary>
        /// Loads the album page first so the upload postback carries its view state. The upload
        /// button's name is sent as the clicked button.
        /// </summary>
        private static string Upload(Browser browser, Guid albumId, string fileName, byte[] data)
        {
            browser.Get(AlbumPage(albumId));
            return browser.PostBack(new Dictionary<string, string> { { browser.Name("btnUpload"), "Upload" } },
                fileField: browser.Name("fileUpload"), fileName: fileName, file: data);
        }

        [Fact]
        public void AlbumsAreCreatedEditedAndDeleted()
        {
            Guid userId;
            Browser browser = SignedIn(out userId);
            browser.Get("/My/Home.aspx");
            // Sending the create button's name along with the title is what makes Web Forms run
            // that button's click handler.
            browser.PostBack(new Dictionary<string, string> { { browser.Name("tbAlbumTitle"), "created" }, { browser.Name("btnCreateAlbum"), "Create" } });
            DbAccess.Album album = AlbumManager.Instance.GetAlbums(userId).Single();
            Assert.Equal("created", album.AlbumTitle);
            Assert.Contains("created", browser.Html);

            // The service answer is separated by '|'. Its first part is a link carrying the new
            // title as at=.
            string answer = (string)browser.Call("/My/Albums.asmx", "UpdateAlbumTitle", new { albumId = album.AlbumId, albumTitle = "renamed" });
            Assert.Contains("at=renamed", answer.Split('|')[0]);
            browser.Call("/My/Albums.asmx", "UpdateAlbumDescription", new { albumId = album.AlbumId, albumDescription = "described" });
            album = AlbumManager.Instance.GetAlbum(album.AlbumId);
            Assert.Equal("renamed", album.AlbumTitle);
            Assert.Equal("described", album.AlbumDescription);

            Guid otherId;
            Browser other = SignedIn(out otherId);
            // The other member's call gets an error reply, which Browser.Call raises with the
            // server exception type in its message. The title stays unchanged.
            Exception refused = Assert.Throws<InvalidOperationException>(() => other.Call("/My/Albums.asmx", "UpdateAlbumTitle", new { albumId = album.AlbumId, albumTitle = "stolen" }));
            Assert.Contains("OwnerValidationFailureException", refused.Message);
            Assert.Equal("renamed", AlbumManager.Instance.GetAlbum(album.AlbumId).AlbumTitle);

            browser.Get("/My/Home.aspx");
            // No extra fields; the event target alone picks the delete link. With a single album,
            // the first match is its link.
            browser.PostBack(new Dictionary<string, string>(), browser.Target("linkBtnDelete"));
            Assert.Null(AlbumManager.Instance.GetAlbum(album.AlbumId));
        }

        [Fact]
        public void PhotosAreUploadedCoveredRenamedAndDeleted()
        {
            Guid userId;
            Browser browser = SignedIn(out userId);
            Guid albumId = AlbumManager.Instance.CreateNewAlbum(userId, "album", null);
            Upload(browser, albumId, "first.jpg", RulesTests.Jpeg(800, 600));
            Upload(browser, albumId, "second.png", RulesTests.Jpeg(300, 300));
            Guid otherId;
            // An upload by another member into this album is not stored, and the .txt file is
            // refused with the bad file type message. The JPEG sent under a .png name is still
            // accepted, so the titles are exactly first and second.
            Upload(SignedIn(out otherId), albumId, "other.jpg", RulesTests.Jpeg(50, 50));
            Assert.Contains(Text("My_BadFileType"), Upload(browser, albumId, "notes.txt", new byte[] { 1, 2, 3 }));
            DbAccess.Photo[] photos = PhotoManager.Instance.GetPhotos(albumId).ToArray();
            Assert.Equal(new[] { "first", "second" }, photos.Select(p => p.PhotoTitle).ToArray());

            // The full-size fetch of the 800-wide upload comes back 640 wide.
            browser.Get("/PhotoPipe.ashx?t=f&p=" + photos[0].PhotoId);
            Assert.Equal("image/jpeg", browser.ContentType);
            using (Image image = Image.FromStream(new MemoryStream(browser.Body)))
            {
                Assert.Equal(640, image.Width);
            }

            browser.Get(AlbumPage(albumId));
            // Rows of the list carry the prefixes ctl00 and ctl01: ctl01 picks the second photo's
            // cover link here, and ctl00 later picks the first photo's delete link.
            browser.PostBack(new Dictionary<string, string>(), browser.Target("ctl01$linkBtnCover"));
            Assert.Equal(photos[1].PhotoId, AlbumManager.Instance.GetAlbumCover(albumId));

            // The returned URL carries the photo id and the new caption as p= and c=.
            string url = (string)browser.Call("/My/Photos.asmx", "UpdatePhotoTitleWithReturn", new { photoId = photos[0].PhotoId, caption = "retitled", albumId = albumId, albumTitle = "album" });
            Assert.Contains("p=" + photos[0].PhotoId, url);
            Assert.Contains("c=retitled", url);
            Assert.Equal("retitled", PhotoManager.Instance.GetPhoto(photos[0].PhotoId).PhotoTitle);

            browser.Get(AlbumPage(albumId));
            browser.PostBack(new Dictionary<string, string>(), browser.Target("ctl00$linkBtnDelete"));
            Assert.Null(PhotoManager.Instance.GetPhoto(photos[0].PhotoId));
        }

        /// <summary>
        /// Escapes double quotes as \" so the message matches its form inside a script string in
        /// the page.
        /// </summary>
        private static string Text(string key)
        {
            return AccountTests.Text(key).Replace("\"", "\\\"");
        }

        [Fact]
        public void PhotoPageSavesEffectsAndDeletes()
        {
            Guid userId;
            Browser browser = SignedIn(out userId);
            Guid albumId = AlbumManager.Instance.CreateNewAlbum(userId, "album", null);
            Guid photoId = PhotoManager.Instance.SavePhoto(albumId, "photo", RulesTests.Jpeg(400, 300));
            string photoPage = "/My/Photo.aspx?hp=0&a=" + albumId + "&at=album&ap=0&p=" + photoId + "&c=photo";
            // The photo page carries a "v={0}" template; only its presence is asserted.
            Assert.Contains("v={0}", browser.Get(photoPage));

            byte[] before = PhotoManager.Instance.GetPhoto(photoId).PhotoData.ToArray();
            // Applying an effect in place changes the stored bytes, while "save as" adds a second
            // photo to the album. The effect names are passed as they stand.
            browser.Call("/My/Photos.asmx", "SaveVisualEffect", new { photoId = photoId, veName = "ni" });
            Assert.NotEqual(before, PhotoManager.Instance.GetPhoto(photoId).PhotoData.ToArray());
            browser.Call("/My/Photos.asmx", "SaveVisualEffectAs", new { photoId = photoId, veName = "op" });
            Assert.Equal(2, PhotoManager.Instance.GetPhotos(albumId).Count());

            Guid otherId;
            Browser other = SignedIn(out otherId);
            other.Get(photoPage);
            // The other member can load the page, but its delete postback renders the owner check
            // exception, and the photo remains.
            other.PostBack(new Dictionary<string, string>(), other.Target("linkBtnDelete"));
            Assert.Contains("OwnerValidationFailureException", other.Html);
            Assert.NotNull(PhotoManager.Instance.GetPhoto(photoId));

            browser.Get(photoPage);
            browser.PostBack(new Dictionary<string, string>(), browser.Target("linkBtnDelete"));
            // After the owner's delete, the followed redirect ends on the album page, seen in
            // Browser.Url.
            Assert.Contains("/My/Album.aspx?hp=0&a=" + albumId, browser.Url);
            Assert.Null(PhotoManager.Instance.GetPhoto(photoId));
        }

        [Fact]
        public void SettingsChangePasswordEmailAndIcon()
        {
            Guid userId;
            Browser browser = SignedIn(out userId);
            string name = UserManager.Instance.GetUser(userId).UserName;
            // Each attempt reloads the password view (vi=0) so the postback uses that page's view
            // state, and returns the resulting page.
            Func<string, string, string, string> changePassword = (old, new1, new2) =>
            {
                browser.Get("/My/Settings.aspx?vi=0");
                return browser.PostBack(new Dictionary<string, string>
                {
                    { browser.Name("tbOldPassword"), old }, { browser.Name("tbNewPassword1"), new1 },
                    { browser.Name("tbNewPassword2"), new2 }, { browser.Name("btnSaveNewPassword"), "Save" },
                });
            };
            // A wrong old password, then mismatched new ones, then a valid change. Only the last
            // changes the password, which ValidateUser confirms.
            Assert.Contains(AccountTests.Text("Settings_WrongOldPassword"), changePassword("wrong", "next", "next"));
            Assert.Contains(AccountTests.Text("Settings_InconsistentNewPasswords"), changePassword("secret", "next", "other"));
            Assert.Contains(AccountTests.Text("Settings_SaveNewPasswordSuccess"), changePassword("secret", "next", "next"));
            Assert.True(UserManager.Instance.ValidateUser(name, "next"));

            browser.Get("/My/Settings.aspx?vi=1");
            // An empty email is refused with the incomplete-input message; the next postback saves
            // a non-empty one.
            Assert.Contains(AccountTests.Text("Settings_IncompleteInput"), browser.PostBack(new Dictionary<string, string> { { browser.Name("tbEmail"), "" }, { browser.Name("btnSaveProfile"), "Save" } }));
            browser.PostBack(new Dictionary<string, string> { { browser.Name("tbEmail"), "new@example.org" }, { browser.Name("btnSaveProfile"), "Save" } });
            Assert.Equal("new@example.org", UserManager.Instance.GetUser(userId).UserEmail);

            browser.Get("/My/Settings.aspx?vi=2");
            // An icon post with an empty file name and no bytes still answers OK and leaves no
            // icon stored.
            browser.PostBack(new Dictionary<string, string> { { browser.Name("btnSaveIcon"), "Save" } }, fileField: browser.Name("fileUpload"), fileName: "", file: new byte[0]);
            Assert.Equal(HttpStatusCode.OK, browser.Status);
            Assert.Null(UserManager.Instance.GetUser(userId).UserIcon);
            browser.PostBack(new Dictionary<string, string> { { browser.Name("btnSaveIcon"), "Save" } },
                fileField: browser.Name("fileUpload"), fileName: "me.jpg", file: RulesTests.Jpeg(300, 200));
            // The 300x200 upload is stored as a 48x48 icon, now served directly with OK instead of
            // the default redirect.
            browser.Get("/PhotoPipe.ashx?t=u&i=" + userId, false);
            Assert.Equal(HttpStatusCode.OK, browser.Status);
            using (Image icon = Image.FromStream(new MemoryStream(browser.Body)))
            {
                Assert.Equal(48, icon.Width);
                Assert.Equal(48, icon.Height);
            }
        }
    }
}
