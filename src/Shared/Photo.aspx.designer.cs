namespace OpenPhotoAlbum.Shared
{
    public partial class Photo
    {
        protected global::System.Web.UI.WebControls.Literal lblTitle;

        protected global::System.Web.UI.WebControls.Image imgPhoto;

        protected global::System.Web.UI.WebControls.Literal lblDescription;

        protected global::System.Web.UI.WebControls.Literal lblCreationDate;

        protected global::OpenPhotoAlbum.Controls.CommentList CommentList1;
    }
}
