/*
 * Lets a user set a new password using a recovery key from the URL. OnInit loads the request on
 * every hit, postbacks included, and throws InvalidKeyException or UsedKeyException before the
 * form is set up if the key is unknown or already used. On submit, the password change and the
 * key's used mark go into one context and are saved by a single SubmitChanges.
 */
using System;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Resources;


namespace OpenPhotoAlbum
{
    public partial class PasswordRecovery : AlbumPage
    {
        private RecoveringRequest _request;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.AddAppPrefix(Strings.Title_PasswordRecovery);
        
            _request = RecoveringRequestManager.Instance.GetRequest(UrlContext.Key);
            if (_request == null)
            {
                throw new InvalidKeyException();
            }
            if (_request.Used)
            {
                throw new UsedKeyException();
            }

            ltrNewPassword.Text = StringUtility.AddColon(Strings.Login_NewPassword);
            btnSubmit.Text      = Strings.Submit;
            btnSubmit.Click    += btnSubmit_Click;
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // An empty password is ignored silently, and no message is shown.
            if (_request == null || string.IsNullOrEmpty(tbNewPassword.Text))
            {
                return;
            }

            var context = new DbLinqClassesDataContext();
            UserManager.Instance.ChangePassword(context, _request.RecoveringUserId, tbNewPassword.Text);
            RecoveringRequestManager.Instance.SetKeyUsed(context, _request.RecoveringKey);
            // Both changes go out in this one call, which LINQ to SQL runs in a transaction, so
            // the key is marked used only if the password is saved with it.
            context.SubmitChanges();

            JsMsgBox.Show(this, Strings.NewPasswordSaved, Links.Login);
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode(Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(Strings.PasswordRecovery, RawUrl);
        }
    }
}
