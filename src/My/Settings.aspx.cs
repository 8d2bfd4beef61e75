/*
 * Runs the account settings page, with three tabs for changing the password, updating the email
 * address and uploading a user icon. OnInit adds the tabs and their labels and, on the first
 * request only, opens the tab given in the URL. OnLoad clears the result messages and, on the
 * first request, fills in the stored email. Each save handler then runs after OnLoad, sets its own
 * message and reopens its own tab so the result stays in view.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.My
{
    public class Settings : AlbumPage
    {
        protected TabPanels tabPanels;
        protected TabPanel pnlChangePassword;
        protected Literal ltrOldPassword;
        protected TextBox tbOldPassword;
        protected Literal ltrNewPassword1;
        protected TextBox tbNewPassword1;
        protected Literal ltrNewPassword2;
        protected TextBox tbNewPassword2;
        protected Button btnSaveNewPassword;
        protected Message message;
        protected TabPanel pnlUpdateProfile;
        protected Literal ltrEmail;
        protected TextBox tbEmail;
        protected Button btnSaveProfile;
        protected Message messageProfile;
        protected TabPanel pnlIcon;
        protected FileUpload fileUpload;
        protected Message messageIcon;
        protected Button btnSaveIcon;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = Resources.Strings.Title_My_Settings;
            // Tabs are indexed in the order they are added: password is 0, profile is 1 and icon
            // is 2. The handlers below use these numbers.
            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.My_Settings_ChangePassword,
                PanelClientId = pnlChangePassword.ClientID,
                Visible = false,
            });

            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.Settings_UpdateProfile,
                PanelClientId = pnlUpdateProfile.ClientID,
                Visible = false
            });

            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.Settings_MyIcon,
                PanelClientId = pnlIcon.ClientID,
                Visible = false
            });

            // On postbacks the tab index comes from the handlers instead of the URL.
            if (!IsPostBack)
            {
                tabPanels.SetVisibleIndex(UrlContext.VisibleIndex);
            }

            ltrOldPassword.Text = StringUtility.AddColon(Resources.Strings.Settings_OldPassword);
            ltrNewPassword1.Text = StringUtility.AddColon(Resources.Strings.Settings_NewPassword);
            ltrNewPassword2.Text = StringUtility.AddColon(Resources.Strings.Settings_ConfirmNewPassword);
            btnSaveNewPassword.Text = Resources.Strings.Settings_SaveNewPassword;
            ltrEmail.Text = StringUtility.AddColon(Resources.Strings.Settings_EmailAddress);
            btnSaveProfile.Text = Resources.Strings.Settings_SaveProfile;

            btnSaveNewPassword.Click += new EventHandler(btnSaveNewPassword_Click);
            btnSaveProfile.Click += new EventHandler(btnSaveProfile_Click);

            btnSaveIcon.Text = Resources.Strings.Settings_SaveNewIcon;
            btnSaveIcon.Click += new EventHandler(btnSaveIcon_Click);
        }

        /// <summary>
        /// With no uploaded file the handler returns before setting a tab index.
        /// </summary>
        protected void btnSaveIcon_Click(object sender, EventArgs e)
        {
            if (!fileUpload.HasFile)
            {
                return;
            }

            // PhotoManager turns the uploaded bytes into the icon bytes that are stored for the
            // user.
            byte[] iconBytes = PhotoManager.Instance.ProcessUserIcon(fileUpload.FileBytes);
            UserManager.Instance.UpdateUserIcon(UserId, iconBytes);
            tabPanels.SetVisibleIndex(2);
        }

        /// <summary>
        /// The checks run in order: all three fields must be filled in, the two new passwords must
        /// match, and the old password must validate for the signed-in name. Only then is the
        /// password changed. The first check that fails sets the message. Whatever the result, tab
        /// 0 is opened again.
        /// </summary>
        protected void btnSaveNewPassword_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tbOldPassword.Text)
                || string.IsNullOrEmpty(tbNewPassword1.Text)
                || string.IsNullOrEmpty(tbNewPassword2.Text))
            {
                message.Text = Resources.Strings.Settings_IncompleteInput;
                message.MessageType = MessageTypes.FailMessage;
            }
            else if (!tbNewPassword1.Text.Equals(tbNewPassword2.Text, StringComparison.CurrentCulture))
            {
                message.Text = Resources.Strings.Settings_InconsistentNewPasswords;
                message.MessageType = MessageTypes.FailMessage;
            }
            else if (!UserManager.Instance.ValidateUser(User.Identity.Name, tbOldPassword.Text))
            {
                message.Text = Resources.Strings.Settings_WrongOldPassword;
                message.MessageType = MessageTypes.FailMessage;
            }
            else
            {
                UserManager.Instance.ChangePassword(UserId, tbNewPassword1.Text);
                message.Text = Resources.Strings.Settings_SaveNewPasswordSuccess;
                message.MessageType = MessageTypes.SuccessMessage;
            }

            tabPanels.SetVisibleIndex(0);
        }

        protected void btnSaveProfile_Click(object sender, EventArgs e)
        {
            // The only check is for empty text; the text is passed to ChangeEmail as entered.
            if (string.IsNullOrEmpty(tbEmail.Text))
            {
                messageProfile.Text = Resources.Strings.Settings_IncompleteInput;
                messageProfile.MessageType = MessageTypes.FailMessage;
            }
            else
            {
                UserManager.Instance.ChangeEmail(UserId, tbEmail.Text);
                messageProfile.Text = Resources.Strings.Settings_SaveProfileSuccess;
                messageProfile.MessageType = MessageTypes.SuccessMessage;
            }

            tabPanels.SetVisibleIndex(1);
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(Resources.Strings.My_Home, UrlContext.BuildMyHomeUrl(0));
            provider.AppendSiteMapNode(Resources.Strings.My_Settings, RawUrl);
        }

        /// <summary>
        /// Button click handlers run after OnLoad, so the messages they set are not removed by the
        /// clearing below.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Messages are cleared on every request so a result from an earlier postback is not
            // shown again; here, after view state has brought back the old text.
            message.Text = string.Empty;
            messageProfile.Text = string.Empty;
            messageIcon.Text = string.Empty;

            // The stored email is filled in only on the first request, so text the user typed is
            // not overwritten before btnSaveProfile_Click reads it.
            if (!IsPostBack)
            {
                User user = UserManager.Instance.GetUser(UserId);
                tbEmail.Text = user.UserEmail;
            }
        }

        public string CurrentIconUrl
        {
            get
            {
                // The icon URL is built from the current user's id, so it serves whichever icon
                // was last saved for that user.
                return UrlContext.BuildPhotoPipeUserIconUrl(UserId);
            }
        }
    }
}
