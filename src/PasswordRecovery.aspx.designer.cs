namespace OpenPhotoAlbum
{
    public partial class PasswordRecovery
    {
        protected global::System.Web.UI.WebControls.Literal ltrNewPassword;

        protected global::System.Web.UI.WebControls.TextBox tbNewPassword;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
