/*
 * Tests that drive the site's pages through a Browser, posting WebForms fields, and then check the
 * outcome in the returned HTML, in cookies and through UserManager, AlbumManager and the data
 * context. Each test makes its users with NewName, so tests that share the "site" collection and
 * its data do not collide. Expected messages come from the site's own resource strings rather than
 * literal text. Join and LogIn are public static so that AdminTests can reuse them, and the
 * constructor calls SiteFixture.SetHttpContext before any manager call in a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Text.RegularExpressions;
using System.Web;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>Join, log in and out, password recovery and the language switch, through the pages.</summary>
    [Collection("site")]
    public class AccountTests
    {
        /// <summary>
        /// Reads the Strings resources from the assembly that holds UserManager, so an edited
        /// message changes the expectation along with the page.
        /// </summary>
        private static readonly ResourceManager Strings = new ResourceManager("OpenPhotoAlbum.Resources.Strings", typeof(UserManager).Assembly);
        private readonly SiteFixture _site;

        public AccountTests(SiteFixture site)
        {
            _site = site;
            SiteFixture.SetHttpContext();
        }

        public static string Text(string key)
        {
            // The invariant culture selects the neutral resources, which is the text the
            // assertions expect pages to show when the browser sends no language cookie.
            return Strings.GetString(key, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string NewName()
        {
            // Eleven characters, a letter followed by the first ten hex digits of a new GUID, for
            // example "a3f9c0b12de", so each call gives a name that is not yet taken.
            return "a" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>Fills the join form, answering the captcha with the number its image address carries.</summary>
        public static string Join(Browser browser, string name, string password = "secret", string confirm = null, bool agree = true, bool rightCode = true)
        {
            string page = browser.Get("/Join.aspx");
            // Takes the d value from the captcha image address PhotoPipe.ashx?t=c&amp;d=…,
            // HTML-decodes it and then URL-decodes it to get the token back, and decrypts that
            // token into the number the page expects.
            string data = HttpUtility.UrlDecode(HttpUtility.HtmlDecode(Regex.Match(page, "PhotoPipe.ashx\\?t=c&amp;d=([^\"]*)").Groups[1].Value));
            int code = CaptchaDataServices.Instance.Decrypt(data);
            Dictionary<string, string> fields = new Dictionary<string, string>
            {
                { "ctl00$phContent$tbUserName", name },
                { "ctl00$phContent$tbPassword", password },
                { "ctl00$phContent$tbConfirmPassword", confirm ?? password },
                { "ctl00$phContent$tbEmail", name + "@example.org" },
                { "ctl00$phContent$tbCode", (rightCode ? code : code + 1).ToString() },
                { "ctl00$phContent$btnJoin", "Submit" },
            };
            // An unchecked checkbox posts no field at all, so agree false leaves the key out
            // instead of sending an empty value.
            if (agree)
            {
                fields["ctl00$phContent$cbUserAgreement"] = "on";
            }
            return browser.PostBack(fields);
        }

        public static string LogIn(Browser browser, string name, string password, bool remember = false)
        {
            browser.Get("/Login.aspx");
            Dictionary<string, string> fields = new Dictionary<string, string>
            {
                { "ctl00$phContent$tbUserName", name },
                { "ctl00$phContent$tbPassword", password },
                { "ctl00$phContent$btnLogin", "Log in" },
            };
            if (remember)
            {
                fields["ctl00$phContent$cbRememberMe"] = "on";
            }
            return browser.PostBack(fields);
        }

        private static Cookie AuthCookie(Browser browser)
        {
            // .ASPXAUTH is the default forms-authentication cookie name, and a null result means
            // the browser is not signed in.
            return browser.Cookies.GetCookies(new Uri(SiteFixture.BaseUrl))[".ASPXAUTH"];
        }

        [Fact]
        public void JoinMakesTheUserWithASampleAlbumAndSignsIn()
        {
            Browser browser = new Browser();
            string name = NewName();
            Join(browser, name);
            Assert.EndsWith("/My/Home.aspx", browser.Url);
            Assert.NotNull(AuthCookie(browser));
            DbAccess.User user = UserManager.Instance.GetUser(name);
            Assert.Equal(name + "@example.org", user.UserEmail);
            // Single fails unless the new user has exactly one album, the sample album titled with
            // the My_MyFirstAlbumTitle text.
            Assert.Equal(Text("My_MyFirstAlbumTitle"), AlbumManager.Instance.GetAlbums(user.UserId).Single().AlbumTitle);
        }

        [Fact]
        public void JoinRefusesEachBadInputWithItsText()
        {
            string taken = NewName();
            Join(new Browser(), taken);
            Assert.Contains(Text("WrongVerificationCode"), Join(new Browser(), NewName(), rightCode: false));
            // The upper-cased form of an existing name must be refused, so the taken-name check
            // ignores case.
            Assert.Contains(Text("Join_UserNameNotAvailable"), Join(new Browser(), taken.ToUpperInvariant()));
            Assert.Contains(Text("Login_IncompleteInput"), Join(new Browser(), ""));
            Assert.Contains(Text("Join_InconsistentPasswords"), Join(new Browser(), NewName(), confirm: "other"));
            Assert.Contains(Text("Join_UserAgreementErrMsg"), Join(new Browser(), NewName(), agree: false));
            // 11 characters from NewName plus 40 make a 51-character name, which the page must
            // reject as too long.
            Assert.Contains(Text("Join_UserNameTooLong"), Join(new Browser(), NewName() + new string('x', 40)));
            // Any name that begins with "theadmin" is expected to be reported as unavailable, even
            // though no such user exists.
            Assert.Contains(Text("Join_UserNameNotAvailable"), Join(new Browser(), "theadmin" + NewName()));
        }

        [Fact]
        public void LogInAndOut()
        {
            string name = NewName();
            UserManager.Instance.CreateNewUser(name, "secret", null);
            Browser browser = new Browser();
            Assert.Contains(Text("Login_WrongInput"), LogIn(browser, name, "wrong"));
            Assert.Null(AuthCookie(browser));
            // The failed login must appear in the action log with the user name and the loopback
            // address the tests connect from.
            Assert.Contains(new DbAccess.DataClassesUADataContext().Actions.Where(a => a.ActionType == ActionTypes.LoginFailure).ToList(),
                a => a.ActionData1 == name && a.IpAddress == "127.0.0.1");

            LogIn(browser, name, "secret");
            Assert.EndsWith("/My/Home.aspx", browser.Url);
            // Cookie.Expires stays DateTime.MinValue when the cookie has no expiry, so a login
            // without remember gives a session cookie.
            Assert.Equal(DateTime.MinValue, AuthCookie(browser).Expires);
            DbAccess.User user = UserManager.Instance.GetUser(name);
            Assert.True(user.UserLastLogOnDate > user.UserRegDate);
            string home = browser.Get("/Default.aspx");
            Assert.Contains(name, home);
            // The log-out target is written either with HTML-encoded &#39; quotes or with plain
            // quotes; group 0 is skipped and the first alternative that matched supplies the event
            // target.
            string logOut = Regex.Match(home, "__doPostBack\\(&#39;(ctl00\\$loginStatus2[^&]*)&#39;|__doPostBack\\('(ctl00\\$loginStatus2[^']*)'").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
            browser.PostBack(new Dictionary<string, string>(), logOut);
            Assert.Null(AuthCookie(browser));
            Assert.Contains("pnlQuickLoginAnonymous", browser.Get("/Default.aspx"));

            Browser remembered = new Browser();
            // Logging in with the name in upper case must still work; remember must give a
            // persistent cookie that expires more than a minute ahead.
            LogIn(remembered, name.ToUpperInvariant(), "secret", true);
            Assert.True(AuthCookie(remembered).Expires > DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ForgottenPasswordIsResetThroughTheMailedLink()
        {
            string name = NewName();
            UserManager.Instance.CreateNewUser(name, "secret", name + "@example.org");
            Browser browser = new Browser();
            // ?vi=1 opens the page in the state that has the user name and email recovery fields
            // posted below.
            browser.Get("/Login.aspx?vi=1");
            Assert.Contains(Text("Login_UserNameOrEmailIncorrect"), browser.PostBack(new Dictionary<string, string>
            {
                { "ctl00$phContent$tbUserName2", name }, { "ctl00$phContent$tbEmail", "other@example.org" }, { "ctl00$phContent$btnSend", "Send" },
            }));
            Assert.Contains(Text("Login_EmailSent"), browser.PostBack(new Dictionary<string, string>
            {
                { "ctl00$phContent$tbUserName2", name }, { "ctl00$phContent$tbEmail", name + "@example.org" }, { "ctl00$phContent$btnSend", "Send" },
            }));

            // Mails are written as files to the fixture's MailFolder, and Single picks the one
            // addressed to this user; it fails if there are none or several.
            string mail = Directory.GetFiles(_site.MailFolder).Select(File.ReadAllText).Single(m => m.Contains(name + "@example.org"));
            // The key in the link is 36 characters, the hyphenated GUID form.
            string link = Regex.Match(mail, "https?://[^\"<\\s]*PasswordRecovery\\.aspx\\?k=[0-9a-fA-F-]{36}").Value;
            Assert.StartsWith(SiteFixture.BaseUrl + "/PasswordRecovery.aspx?k=", link);

            browser.Get(link);
            string saved = browser.PostBack(new Dictionary<string, string> { { "ctl00$phContent$tbNewPassword", "renewed" }, { "ctl00$phContent$btnSubmit", "Submit" } });
            Assert.Contains("/Login.aspx", saved);
            Assert.True(UserManager.Instance.ValidateUser(name, "renewed"));
            // Opening the same link again must answer 500 with UsedKeyException, so a key works
            // only once.
            browser.Get(link);
            Assert.Equal(HttpStatusCode.InternalServerError, browser.Status);
            Assert.Contains("UsedKeyException", browser.Html);
        }

        [Fact]
        public void ChineseIsShownAfterTheSwitch()
        {
            Browser browser = new Browser();
            browser.Get("/Login.aspx");
            browser.PostBack(new Dictionary<string, string>(), "ctl00$btnChinese");
            Assert.Equal("zh-CN", browser.Cookies.GetCookies(new Uri(SiteFixture.BaseUrl))["lang"].Value);
            // After the switch the login page must show its Chinese text; the lang cookie is set
            // only in this browser.
            Assert.Contains("忘记密码", browser.Get("/Login.aspx"));
        }
    }
}
