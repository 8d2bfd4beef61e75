namespace OpenPhotoAlbum.Maintainance
{
    public partial class Activities
    {
        protected global::System.Web.UI.UpdatePanel up1;

        protected global::System.Web.UI.WebControls.TextBox tbKeyword;

        protected global::System.Web.UI.WebControls.Button btnSearchIp;

        protected global::System.Web.UI.WebControls.Button btnShowAll;

        protected global::System.Web.UI.WebControls.GridView gridView;

        protected global::System.Web.UI.WebControls.LinqDataSource LinqDataSourceAll;

        protected global::System.Web.UI.WebControls.LinqDataSource LinqDataSourceIp;
    }
}
