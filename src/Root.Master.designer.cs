namespace OpenPhotoAlbum
{
	public partial class Root
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
		protected global::System.Web.UI.ScriptManager scriptManager;
		protected global::System.Web.UI.WebControls.PlaceHolder phAnonymouse;
		protected global::System.Web.UI.WebControls.Literal ltrAnonymouseMessage;
		protected global::System.Web.UI.WebControls.LoginStatus loginStatus1;
		protected global::System.Web.UI.WebControls.Literal ltrOr;
		protected global::System.Web.UI.WebControls.HyperLink hlJoin;
		protected global::System.Web.UI.WebControls.PlaceHolder phLoggedIn;
		protected global::System.Web.UI.WebControls.Literal ltrLoggedInMessage;
		protected global::System.Web.UI.WebControls.HyperLink hlSettings;
		protected global::System.Web.UI.WebControls.Literal ltrLine;
		protected global::System.Web.UI.WebControls.LoginStatus loginStatus2;
		protected global::System.Web.UI.WebControls.ContentPlaceHolder phTitle;
		protected global::System.Web.UI.WebControls.Literal ltrLocation;
		protected global::System.Web.UI.WebControls.SiteMapPath siteMap;
		protected global::System.Web.UI.WebControls.HyperLink hlHome;
		protected global::System.Web.UI.WebControls.PlaceHolder holderEditPublic;
		protected global::System.Web.UI.WebControls.HyperLink hlEdit;
		protected global::System.Web.UI.WebControls.HyperLink hlPublic;
		protected global::System.Web.UI.WebControls.ContentPlaceHolder phContent;
		protected global::System.Web.UI.WebControls.LinkButton btnEnglish;
		protected global::System.Web.UI.WebControls.LinkButton btnChinese;
	}
}
