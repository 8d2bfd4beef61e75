/*
 * Runs the sign-in page, which has two tabs: one for logging in and one for requesting a password
 * recovery email. OnInit sets up both tabs and their labels, and it can pick the open tab from the
 * query string. If the request URL carries a user name, OnInit records a failed login and shows
 * the error. The login click validates the credentials, records the result, sets the
 * forms-authentication cookie and redirects to the user's home page. The send click finds the user
 * by name and email, files a recovery request and records that the email was sent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum
{
    public class Login : AlbumPage
    {
        protected TabPanels tabPanels;
        protected TabPanel pnlLogin;
        protected Literal ltrUserName;
        protected TextBox tbUserName;
        protected Literal ltrPassword;
        protected TextBox tbPassword;
        protected CheckBox cbRememberMe;
        protected Button btnLogin;
        protected Message msgError;
        protected HyperLink hlJoin;
        protected TabPanel pnlRecovery;
        protected Literal ltrUserName2;
        protected TextBox tbUserName2;
        protected Literal ltrEmail;
        protected TextBox tbEmail;
        protected Button btnSend;
        protected Message message;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.AddAppPrefix(Resources.Strings.Title_Login);
            // The order in which tabs are added sets their indexes: login is 0 and recovery is 1,
            // which btnSend_Click relies on.
            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.Login_Login,
                PanelClientId = pnlLogin.ClientID,
                Visible = true,
            });

            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.Login_ForgotPassword,
                PanelClientId = pnlRecovery.ClientID,
                Visible = false,
            });

            // The tab index is applied only when the parameter is present; otherwise the login tab
            // stays open because it is the only one added with Visible true.
            if (!string.IsNullOrEmpty(Request.QueryString[UrlFormats.PARAMETER_NAME_VISIBLE_INDEX]))
            {
                tabPanels.SetVisibleIndex(UrlContext.VisibleIndex);
            }

            ltrUserName.Text = StringUtility.AddColon(Resources.Strings.UserName);
            ltrPassword.Text = StringUtility.AddColon(Resources.Strings.Password);
            btnLogin.Text = Resources.Strings.Login_Login;
            cbRememberMe.Text = Resources.Strings.Login_RememberMe;
            msgError.MessageType = MessageTypes.FailMessage;

            ltrUserName2.Text = StringUtility.AddColon(Resources.Strings.UserName);
            ltrEmail.Text = StringUtility.AddColon(Resources.Strings.Email);
            btnSend.Text = Resources.Strings.Send;

            btnSend.Click += new EventHandler(btnSend_Click);

            // A user name in the URL is treated as a failed attempt for that name: it is logged,
            // the wrong-input message is shown and the name is pre-filled in the login box.
            if (!string.IsNullOrEmpty(UrlContext.UserName))
            {
                ActionManager.Instance.AddLoginFailure(UrlContext.UserName);
                msgError.Text = Resources.Strings.Login_WrongInput;
                tbUserName.Text = UrlContext.UserName;
            }

            hlJoin.Text = Resources.Strings.CreateYourAccount;
            hlJoin.NavigateUrl = Links.Join;
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(Resources.Strings.Login_Login, RawUrl);
        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            // Index 1 keeps the recovery tab open after the postback so that the message below can
            // be seen.
            tabPanels.SetVisibleIndex(1);
            // The message starts as a failure and only becomes a success after every check below
            // passes.
            message.MessageType = MessageTypes.FailMessage;
            string userName = tbUserName2.Text.Trim();
            string email = tbEmail.Text.Trim();

            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(email))
            {
                message.Text = Resources.Strings.Login_IncompleteInput;
                return;
            }

            // The user must match both the name and the email, so a correct name with another
            // address gives the same incorrect-input message.
            User user = UserManager.Instance.GetUserByEmail(userName, email);
            if (user == null)
            {
                message.Text = Resources.Strings.Login_UserNameOrEmailIncorrect;
                return;
            }

            bool isSuccess = RecoveringRequestManager.Instance.AddNewRequest(user);
            if (!isSuccess)
            {
                message.Text = Resources.Strings.SystemError;
                return;
            }

            message.MessageType = MessageTypes.SuccessMessage;
            message.Text = Resources.Strings.Login_EmailSent;
            // The stored name and email replace the typed ones, so the log records the values from
            // the account itself.
            userName = user.UserName;
            email = user.UserEmail;
            ActionManager.Instance.AddPasswordRecoveryEmailSent(userName, email);
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            // Both the user name and the password are trimmed before they are checked, so
            // surrounding spaces are never part of either.
            string userName = tbUserName.Text.Trim();
            string password = tbPassword.Text.Trim();

            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                msgError.Text = Resources.Strings.Login_IncompleteInput;
                return;
            }

            bool isPersistent = cbRememberMe.Checked;

            if (UserManager.Instance.ValidateUser(userName, password))
            {
                User user = UserManager.Instance.GetUser(userName);
                // The name stored on the account replaces the typed one, so the cookie and the
                // login log carry the stored form.
                userName = user.UserName;
                UserManager.Instance.UpdateLastLogonDate(user.UserId);
                ActionManager.Instance.AddLoginSuccess(userName);
                FormsAuthentication.SetAuthCookie(userName, isPersistent);
                // Response.Redirect ends the response by default, so nothing after this line runs
                // on success.
                Response.Redirect(Links.MyHome);
            }
            else
            {
                ActionManager.Instance.AddLoginFailure(userName);
                msgError.Text = Resources.Strings.Login_WrongInput;
            }
        }
    }
}
