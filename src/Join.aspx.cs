/*
 * Sign-up page that builds a numeric verification code on first load and keeps only its encrypted
 * form in ViewState and the image URL. On submit it runs its checks in a fixed order and stops at
 * the first failure, showing one message. The code is marked used only after every input check
 * passes, and only then is the account created, verified, given a sample album and signed in.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.BusinessLogics.Email;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum
{
    public class Join : AlbumPage
    {
        /// <summary>
        /// ViewState key for the encrypted code, which lets the click handler recover the number
        /// the image showed.
        /// </summary>
        private const string VSK_CAPTCHA_DATA = "cd";
        
        protected Literal ltrUserName;
        protected TextBox tbUserName;
        protected Literal ltrPassword;
        protected TextBox tbPassword;
        protected Literal ltrConfirmPassword;
        protected TextBox tbConfirmPassword;
        protected Literal ltrEmail;
        protected TextBox tbEmail;
        protected Literal ltrOptional;
        protected Literal ltrBenefit;
        protected Literal ltrCode;
        protected Image imgCode;
        protected TextBox tbCode;

        protected CheckBox cbUserAgreement;
        protected System.Web.UI.WebControls.Button btnJoin;

        protected Message msgError;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = Resources.Strings.Title_Join.AddAppPrefix();
            ltrUserName.Text = Resources.Strings.UserName.AddColon();
            ltrPassword.Text = Resources.Strings.Password.AddColon();
            ltrConfirmPassword.Text = Resources.Strings.Join_ConfirmPassword.AddColon();
            ltrEmail.Text = Resources.Strings.Email.AddColon();
            ltrOptional.Text = Resources.Strings.Optional.AddBrackets();
            ltrCode.Text = Resources.Strings.Join_Code.AddColon();
            ltrBenefit.Text = Resources.Strings.Join_EmailBenefit;
            // The agreement link opens in a new window and keeps its place in the form's tab
            // order.
            cbUserAgreement.Text = Resources.Strings.Join_UserAgreement.Format(StringUtility.Format("<a href=\"{0}\" target=\"_blank\" tabindex=\"7\">{1}</a>", Links.UserAgreement, Resources.Strings.UserAgreement));
            btnJoin.Text = Resources.Strings.Submit;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Generated only on the first request, so postbacks are checked against the same code
            // the user saw.
            if (!IsPostBack)
            {
                int num = CaptchaDataServices.Instance.GenerateRandomNumber();
                string enStr = CaptchaDataServices.Instance.Encrypt(num);
                // The ciphertext is URL-encoded before it goes into the image URL, and the plain
                // number is never stored in the page.
                imgCode.ImageUrl = UrlContext.BuildPhotoPipeCaptchaUrl(HttpUtility.UrlEncode(enStr));
                ViewState[VSK_CAPTCHA_DATA] = enStr;
            }
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(Resources.Strings.JoinNow, RawUrl);
        }

        protected void btnJoin_Click(object sender, EventArgs e)
        {
            string userName = tbUserName.Text.Trim();
            string password = tbPassword.Text.Trim();

            // Marks every message set below as a failure.
            msgError.MessageType = MessageTypes.FailMessage;

            // Check for incomplete user input
            if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password))
            {
                msgError.Text = Resources.Strings.Login_IncompleteInput;
                return;
            }

            // Verify verification code
            string savedData = (string)ViewState[VSK_CAPTCHA_DATA];
            int value = CaptchaDataServices.Instance.Decrypt(savedData);
            try
            {
                // Empty or non-numeric text throws FormatException, and a value outside Int32
                // range throws OverflowException.
                int reply = Int32.Parse(tbCode.Text);
                if (reply != value)
                {
                    // A wrong number is turned into a FormatException so that all three cases
                    // reach one catch and show the same message.
                    throw new FormatException();
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                msgError.Text = Resources.Strings.WrongVerificationCode;
                return;
            }

            // Check if the confirm password is consistent with password
            if (tbPassword.Text != tbConfirmPassword.Text)
            {
                msgError.Text = Resources.Strings.Join_InconsistentPasswords;
                return;
            }

            if (!cbUserAgreement.Checked)
            {
                msgError.Text = Resources.Strings.Join_UserAgreementErrMsg;
                return;
            }
            string email = tbEmail.Text.Trim();

            // Test if user name has been used
            if (UserManager.Instance.IsUserNameUsed(userName))
            {
                msgError.Text = Resources.Strings.Join_UserNameNotAvailable;
                return;
            }

            // Test if user name is banned by administrator
            if (!UserManager.Instance.IsUserNameLegal(userName))
            {
                // Gives the same message as a taken name, so a banned name cannot be told apart
                // from one in use.
                msgError.Text = Resources.Strings.Join_UserNameNotAvailable;
                return;
            }

            if (UserManager.Instance.IsUserNameTooLong(userName))
            {
                msgError.Text = Resources.Strings.Join_UserNameTooLong;
                return;
            }

            if (UserManager.Instance.IsPasswordTooLong(password))
            {
                msgError.Text = Resources.Strings.Join_PasswordTooLong;
                return;
            }

            if (UserManager.Instance.IsEmailTooLong(email))
            {
                msgError.Text = Resources.Strings.Join_EmailTooLong;
                return;
            }

            // A solved code is good for one account, so a form posted again is refused.
            if (!CaptchaDataServices.Instance.MarkUsed(savedData))
            {
                msgError.Text = Resources.Strings.WrongVerificationCode;
                return;
            }

            Guid userId = UserManager.Instance.CreateNewUser(userName, password, email);

            // Stops without signing in if the account looks wrong; the message has already been
            // set.
            if (!ValidateCreationResult(userId, userName, password))
            {
                return;
            }

            // The user already exists, so a failed sample album does not stop the sign-in.
            try
            {
                CreateSampleAlbum(userId);
            }
            catch (FailedToCreateAlbumException)
            {
            }

            // A non-persistent cookie, so the sign-in lasts only for the browser session.
            FormsAuthentication.SetAuthCookie(userName, false);
            // Response.Redirect ends the response here, so nothing after it runs.
            Response.Redirect(Links.MyHome);
        }

        private bool ValidateCreationResult(Guid userId, string userName, string password)
        {
            // Check if user name is already occupied
            if (userId.Equals(Guid.Empty))
            {
                msgError.Text = Resources.Strings.Join_UserNameNotAvailable;
                return false;
            }

            // Check if new user creation is successful
            if (!UserManager.Instance.ValidateUser(userName, password))
            {
                msgError.Text = Resources.Strings.Join_FailedToCreateNewUser;
                return false;
            }

            // Check if an appropriate user object exists
            User newUser = UserManager.Instance.GetUser(userName);
            // The account found by name must carry the same id that was returned, or the creation
            // is reported as failed.
            if (newUser == null || !newUser.UserId.Equals(userId))
            {
                msgError.Text = Resources.Strings.Join_FailedToCreateNewUser;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a sample album
        /// </summary>
        /// <param name="userId">the user that the album is created for</param>
        private void CreateSampleAlbum(Guid userId)
        {
            string title = Resources.Strings.My_MyFirstAlbumTitle;
            // The description text gets the create-album caption inserted into its placeholder.
            string description = Resources.Strings.My_MyFirstAlbumDescription.Format(Resources.Strings.My_CreateNewAlbum);

            // Creates a new album object
            Guid albumId = AlbumManager.Instance.CreateNewAlbum(userId, title, description);
            if (albumId.Equals(Guid.Empty))
            {
                throw new FailedToCreateAlbumException();
            }
        }
    }
}
