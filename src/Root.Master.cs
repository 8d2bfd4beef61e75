/*
 * Builds the shared page frame during init. It fills the location label and shows either the
 * anonymous log-in and join panel or the logged-in greeting with settings and log-out. Edit and
 * Public links appear only for a named user, and the two language buttons are set up. Clicking a
 * language button stores its culture name in the lang cookie for one month and redirects to the
 * same URL, where Global applies it. The site map control is exposed to pages.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using OpenPhotoAlbum.BusinessLogics;

namespace OpenPhotoAlbum
{
	public partial class Root : System.Web.UI.MasterPage
	{
		#region Fields and related

		private const string ID_ANONYMOUSE_MESSAGE = "ltrAnonymouseMessage";
		private const string ID_LOGIN_STATUS_1 = "loginStatus1";
		private const string ID_OR = "ltrOr";
		private const string ID_JOIN = "hlJoin";
		private const string ID_LOGGEDIN_MESSAGE = "ltrLoggedInMessage";
		private const string ID_SETTINGS = "hlSettings";
		private const string ID_LINE = "ltrLine";
		private const string ID_LOGIN_STATUS_2 = "loginStatus2";

		/// <summary>
		/// Also read by Global when each request begins.
		/// </summary>
		public const string COOKIE_LANG = "lang";
	
		#endregion

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Location and site map
			ltrLocation.Text = OpenPhotoAlbum.Controls.StringUtility.AddColon(Resources.Strings.CurrentLocation);

			// Login status module

			if (!UserManager.Instance.IsUserLoggedIn)
			{
				// Anonymous view
				phAnonymouse.Visible = true;
				phLoggedIn.Visible = false;

				ltrAnonymouseMessage.Text = Resources.Strings.LoginView_AnonymousMessage;
				
				loginStatus1.LoginText = Resources.Strings.LoginView_LogIn;
				ltrOr.Text = Resources.Strings.Or;

				hlJoin.Text = Resources.Strings.JoinNow;
				hlJoin.NavigateUrl = Links.Join;
			}
			else
			{
				// Logged in view
				phAnonymouse.Visible = false;
				phLoggedIn.Visible = true;

				ltrLoggedInMessage.Text = OpenPhotoAlbum.Controls.StringUtility.FormatAndHtmlEncode(Resources.Strings.LoginView_LoggedInMessage, HttpContext.Current.User.Identity.Name);
				
				hlSettings.Text = Resources.Strings.My_Settings;
                hlSettings.NavigateUrl = UrlContext.BuildMySettingsUrl(0);
				ltrLine.Text = Resources.Strings.Line;

				loginStatus2.LogoutText = Resources.Strings.LoginView_LogOut;
			}

			// Home, Edit and Public
			hlHome.NavigateUrl = Links.Default;
			hlHome.Text = Resources.Strings.SC_Home;

			string userName = HttpContext.Current.User.Identity.Name;
			// Both this and the login panel depend on the current identity, so the Edit and Public
			// links show together with the logged-in view.
			if (string.IsNullOrEmpty(userName))
			{
				holderEditPublic.Visible = false;
			}
			else
			{
				holderEditPublic.Visible = true;
				hlEdit.NavigateUrl = Links.MyHome;
				hlEdit.Text = Resources.Strings.SC_Edit;
				hlPublic.NavigateUrl = UrlContext.BuildSharedHomeUrl(userName);
				hlPublic.Text = Resources.Strings.SC_Public;
			}

			// Language
			string nowLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
			btnEnglish.Enabled = true;
			btnChinese.Enabled = true;
			// Only zh-CN counts as Chinese; any other UI culture, such as fr-FR, disables the
			// English button instead.
			if (nowLanguage.Equals("zh-CN", StringComparison.InvariantCultureIgnoreCase))
			{
				btnChinese.Enabled = false;
			}
			else
			{
				btnEnglish.Enabled = false;
			}
			btnEnglish.Text = Resources.Strings.Language_English;
			// These culture names go into the cookie, and Global turns them into cultures with
			// CreateSpecificCulture.
			btnEnglish.CommandArgument = "en-US";
			btnChinese.Text = Resources.Strings.Language_Chinese;
			btnChinese.CommandArgument = "zh-CN";
			// Handlers are attached during init on every request, before ASP.NET raises postback
			// events, so clicks reach btnLanuage_Click.
			btnEnglish.Click += new EventHandler(btnLanuage_Click);
			btnChinese.Click += new EventHandler(btnLanuage_Click);
		}

		protected void btnLanuage_Click(object sender, EventArgs e)
		{
			// CommandArgument holds the culture name set in OnInit.
			LinkButton button = (LinkButton)sender;
			string name = button.CommandArgument;

			HttpCookie cookie = Request.Cookies[COOKIE_LANG];
			if (cookie == null)
			{
				cookie = new HttpCookie(COOKIE_LANG);
			}
			// Expiry moves one month ahead on each click, whether the cookie was new or reused.
			cookie.Expires = DateTime.UtcNow.AddMonths(1);
			cookie.Value = name;
			this.Response.Cookies.Add(cookie);
			// Redirecting to the same URL starts a fresh request, so BeginRequest reads the new
			// cookie and the page renders in the chosen language.
			this.Response.Redirect(this.Request.Url.ToString());
		}

		#region UI components

		/// <summary>
		/// Exposes the site map control to pages that use this master.
		/// </summary>
		public SiteMapPath SiteMapPathControl
		{
			get { return siteMap; }
		}

		#endregion
	}
}
