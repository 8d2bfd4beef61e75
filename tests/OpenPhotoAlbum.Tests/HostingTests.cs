/*
 * Checks the public home page and the .ashx handlers over HTTP against the running site, with data
 * set up directly through the business managers. Each test creates its own user, album and photo
 * through SavedPhoto, so the tests do not depend on one another. The redirect checks pass follow
 * false so the redirect's Location itself can be asserted.
 */
using System;
using System.Net;
using OpenPhotoAlbum.BusinessLogics;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>The home page and the handlers, over HTTP against the started site.</summary>
    [Collection("site")]
    public class HostingTests
    {
        /// <summary>
        /// The fixture comes from the "site" collection and is not kept. The HTTP context is set
        /// before the managers are used in the test.
        /// </summary>
        public HostingTests(SiteFixture site)
        {
            SiteFixture.SetHttpContext();
        }

        /// <summary>
        /// Creates a user with a fresh name, one album and one 300x200 JPEG in it. Returns the
        /// photo id and hands back the owner's id.
        /// </summary>
        private static Guid SavedPhoto(out Guid userId)
        {
            userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", null);
            Guid albumId = AlbumManager.Instance.CreateNewAlbum(userId, "album", null);
            return PhotoManager.Instance.SavePhoto(albumId, "photo", RulesTests.Jpeg(300, 200));
        }

        [Fact]
        public void HomePageListsPromotedPhotosAndTheRecommendedAlbum()
        {
            Browser browser = new Browser();
            string html = browser.Get("/Default.aspx");
            Assert.Equal(HttpStatusCode.OK, browser.Status);
            Assert.Contains("href=\"/Join.aspx\"", html);
            Assert.Contains("pnlQuickLoginAnonymous", html);

            Guid userId;
            Guid photoId = SavedPhoto(out userId);
            DbAccess.Photo photo = PhotoManager.Instance.GetPhoto(photoId);
            // Promoting the photo and recommending its album should put both on the home page, as
            // the thumbnail link and the album link asserted below.
            PhotoManager.Instance.PromoteDemotePhoto(photoId);
            AlbumManager.Instance.SetUnsetRecommendation(photo.AlbumId);
            html = browser.Get("/Default.aspx");
            // The '&' appears as &amp; because the link is HTML-encoded in the markup.
            Assert.Contains("/PhotoPipe.ashx?p=" + photoId + "&amp;t=s", html);
            Assert.Contains("/Shared/Album.aspx?a=" + photo.AlbumId, html);
            AlbumManager.Instance.SetUnsetRecommendation(photo.AlbumId);
        }

        [Fact]
        public void PhotoPipeServesPhotosAndPlaceholders()
        {
            Browser browser = new Browser();
            // An unknown photo id is answered with a 302 to a placeholder image under the theme,
            // not with an error status.
            browser.Get("/PhotoPipe.ashx?t=f&p=" + Guid.NewGuid(), false);
            Assert.Equal(HttpStatusCode.Found, browser.Status);
            Assert.EndsWith("/App_Themes/Classic/Images/n_l.jpg", browser.Location);

            Guid userId;
            Guid photoId = SavedPhoto(out userId);
            browser.Get("/PhotoPipe.ashx?t=t&p=" + photoId, false);
            Assert.Equal(HttpStatusCode.OK, browser.Status);
            Assert.Equal("image/jpeg", browser.ContentType);

            // A user with no icon stored is redirected to a default icon.
            browser.Get("/PhotoPipe.ashx?t=u&i=" + userId, false);
            Assert.EndsWith("/Shared/Icon.png", browser.Location);
        }

        [Fact]
        public void ShortAddressLeadsToTheSharedHome()
        {
            Guid userId;
            SavedPhoto(out userId);
            string name = UserManager.Instance.GetUser(userId).UserName;
            Browser browser = new Browser();
            browser.Get("/r.ashx?u=" + name, false);
            Assert.Equal(HttpStatusCode.Found, browser.Status);
            Assert.EndsWith("/Shared/Home.aspx?i=" + userId, browser.Location);
            // For an unknown name only the empty body is asserted, not the status.
            browser.Get("/r.ashx?u=nobody" + Guid.NewGuid().ToString("N"), false);
            Assert.Empty(browser.Body);
        }
    }
}
