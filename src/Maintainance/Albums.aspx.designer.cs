namespace OpenPhotoAlbum.Maintainance
{
    public partial class Albums
    {
        protected global::System.Web.UI.UpdatePanel up;

        protected global::System.Web.UI.WebControls.GridView gridView;

        protected global::System.Web.UI.WebControls.LinqDataSource LinqDataSource1;
    }
}
