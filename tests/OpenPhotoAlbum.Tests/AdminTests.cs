/*
 * Tests of the Maintainance administration pages over HTTP. Each test makes its own administrator
 * by creating a user, promoting it and logging it in, and GridCommand clicks grid buttons by
 * finding a row in the latest page's HTML. Results are checked through PhotoPipe.ashx answers, the
 * home page markup and the managers. The IP-block test changes state that every later request
 * shares, so it undoes that change in a finally block and restarts the site.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using OpenPhotoAlbum.BusinessLogics;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>The administration pages and IP blocking, over HTTP.</summary>
    [Collection("site")]
    public class AdminTests
    {
        private readonly SiteFixture _site;

        public AdminTests(SiteFixture site)
        {
            _site = site;
            SiteFixture.SetHttpContext();
        }

        /// <summary>
        /// Each call creates, promotes and logs in a fresh user in a new Browser, so no two tests
        /// share an administrator session.
        /// </summary>
        private static Browser Administrator()
        {
            string name = AccountTests.NewName();
            UserManager.Instance.PromoteUserToAdministrator(UserManager.Instance.CreateNewUser(name, "secret", null));
            Browser browser = new Browser();
            AccountTests.LogIn(browser, name, "secret");
            return browser;
        }

        /// <summary>
        /// Builds a new user, an album and a 100 by 100 JPEG photo, returning the photo id and
        /// passing the album id out.
        /// </summary>
        private static Guid NewPhoto(out Guid albumId)
        {
            Guid userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", null);
            albumId = AlbumManager.Instance.CreateNewAlbum(userId, "album", "description");
            return PhotoManager.Instance.SavePhoto(albumId, "photo", RulesTests.Jpeg(100, 100));
        }

        /// <summary>Clicks a grid's button field in the row that mentions the id.</summary>
        private static void GridCommand(Browser browser, string grid, string command, Guid id)
        {
            // Splitting on "<tr" gives rough row chunks; the wanted row mentions the id and holds
            // an argument such as "BanUnban$3", which is posted as the event argument to the
            // grid's postback target.
            foreach (string row in Regex.Split(browser.Html, "<tr"))
            {
                Match argument = Regex.Match(row, Regex.Escape(command) + "\\$(\\d+)");
                if (row.Contains(id.ToString()) && argument.Success)
                {
                    browser.PostBack(new Dictionary<string, string>(), browser.Target(grid), argument.Value);
                    return;
                }
            }
            // No chunk matched, so the grid on the current page has no button of that command for
            // the id.
            throw new InvalidOperationException("no row for " + id);
        }

        [Fact]
        public void OnlyAdministratorsReachTheConsole()
        {
            Browser anonymous = new Browser();
            // Get is called with false and Location is then read, so the redirect toward
            // /Login.aspx is checked for both anonymous and ordinary users.
            anonymous.Get("/Maintainance/Default.aspx", false);
            Assert.Contains("/Login.aspx", anonymous.Location);
            Browser common = new Browser();
            string name = AccountTests.NewName();
            UserManager.Instance.CreateNewUser(name, "secret", null);
            AccountTests.LogIn(common, name, "secret");
            common.Get("/Maintainance/Photos.aspx", false);
            Assert.Contains("/Login.aspx", common.Location);
            Browser administrator = Administrator();
            // Each of the six console pages must answer 200 to an administrator.
            foreach (string page in new[] { "Default", "Photos", "Albums", "Comments", "Maintainance", "Services" })
            {
                administrator.Get("/Maintainance/" + page + ".aspx", false);
                Assert.Equal(HttpStatusCode.OK, administrator.Status);
            }
        }

        [Fact]
        public void PhotosAreBannedPromotedAndDeletedFromTheGrid()
        {
            Guid albumId;
            Guid photoId = NewPhoto(out albumId);
            Browser administrator = Administrator();
            Browser visitor = new Browser();
            administrator.Get("/Maintainance/Photos.aspx");
            // The first BanUnban bans the photo: a visitor is sent to the b.jpg placeholder, while
            // the administrator still receives the JPEG.
            GridCommand(administrator, "GridView1", "BanUnban", photoId);
            visitor.Get("/PhotoPipe.ashx?t=t&p=" + photoId, false);
            Assert.EndsWith("/App_Themes/Classic/Images/b.jpg", visitor.Location);
            administrator.Get("/PhotoPipe.ashx?t=t&p=" + photoId, false);
            Assert.Equal("image/jpeg", administrator.ContentType);
            // The page is fetched again before every command so that GridCommand reads the grid as
            // it now stands; the second BanUnban lets the visitor get the image with 200 again.
            administrator.Get("/Maintainance/Photos.aspx");
            GridCommand(administrator, "GridView1", "BanUnban", photoId);
            visitor.Get("/PhotoPipe.ashx?t=t&p=" + photoId, false);
            Assert.Equal(HttpStatusCode.OK, visitor.Status);

            administrator.Get("/Maintainance/Photos.aspx");
            GridCommand(administrator, "GridView1", "PromoteDemote", photoId);
            // After PromoteDemote the public home page must link the photo's t=s image.
            Assert.Contains("/PhotoPipe.ashx?p=" + photoId + "&amp;t=s", visitor.Get("/Default.aspx"));
            administrator.Get("/Maintainance/Photos.aspx");
            GridCommand(administrator, "GridView1", "DeletePhoto", photoId);
            Assert.Null(PhotoManager.Instance.GetPhoto(photoId));
        }

        [Fact]
        public void RecommendedAlbumIsShownOnTheHomePage()
        {
            Guid albumId;
            NewPhoto(out albumId);
            Browser administrator = Administrator();
            administrator.Get("/Maintainance/Albums.aspx");
            GridCommand(administrator, "gridView", "Recommend", albumId);
            Assert.True(AlbumManager.Instance.GetAlbum(albumId).Recommended);
            Assert.Contains("/Shared/Album.aspx?a=" + albumId, new Browser().Get("/Default.aspx"));
            AlbumManager.Instance.SetUnsetRecommendation(albumId);
        }

        [Fact]
        public void AdministratorLogsInAsAnotherUserAndReadsTheActionLog()
        {
            string name = AccountTests.NewName();
            Guid userId = UserManager.Instance.CreateNewUser(name, "secret", null);
            AlbumManager.Instance.CreateNewAlbum(userId, "their album", "description");
            // The wrong password leaves a LoginFailure entry that the action-log grid must then
            // list with the name and 127.0.0.1.
            AccountTests.LogIn(new Browser(), name, "wrong");

            Browser administrator = Administrator();
            Assert.Contains(Regex.Split(administrator.Get("/Maintainance/Maintainance.aspx"), "<tr"),
                row => row.Contains(name) && row.Contains(ActionTypes.LoginFailure) && row.Contains("127.0.0.1"));
            administrator.Get("/Maintainance/Default.aspx");
            // Sets the hidden hfUserName field to the user's name and fires linkBtnLoginAs, which
            // must land on that user's home page showing their album.
            string home = administrator.PostBack(new Dictionary<string, string> { { administrator.Name("hfUserName"), name } }, administrator.Target("linkBtnLoginAs"));
            Assert.EndsWith("/My/Home.aspx", administrator.Url);
            Assert.Contains("their album", home);
        }

        [Fact]
        public void BlockedAddressGetsAnEmptyAnswer()
        {
            Browser administrator = Administrator();
            administrator.Get("/Maintainance/Services.aspx");
            administrator.PostBack(new Dictionary<string, string> { { administrator.Name("tbIpAddress"), "127.0.0.1" }, { administrator.Name("btnSubmit"), "Add" } });
            Assert.Contains("127.0.0.1", administrator.Html);
            administrator.Get("/Maintainance/Default.aspx");
            administrator.PostBack(new Dictionary<string, string>(), administrator.Target("linkBtnClearCache"));
            try
            {
                Browser visitor = new Browser();
                visitor.Get("/Default.aspx");
                Assert.Empty(visitor.Body);
            }
            finally
            {
                // Runs even when the assertion fails, removing the block and restarting the site;
                // otherwise later tests from the same address would keep getting empty answers.
                ServiceManager.Instance.DeleteIpAddress("127.0.0.1");
                _site.Restart();
            }
            // After the restore a new browser must receive the normal home page again.
            Assert.Contains("Default.aspx", new Browser().Get("/Default.aspx"));
        }
    }
}
