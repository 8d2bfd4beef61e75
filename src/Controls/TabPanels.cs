/*
 * Script control that renders a div, CSS class tabPanels by default, and sends its tab list to the
 * client script as JSON. The server chooses the visible tab with SetVisibleIndex, which also
 * stores the index in view state. On postbacks, PreRender reapplies the stored index so that the
 * Visible flags sent to the client match the last choice.
 */
using System.Collections.Generic;
using System.Web.UI;
using AjaxControlToolkit;

[assembly: WebResource("OpenPhotoAlbum.Controls.TabPanels.js", "text/javascript")]

namespace OpenPhotoAlbum.Controls
{
	[ClientScriptResource("OpenPhotoAlbum.Controls.TabPanels", "OpenPhotoAlbum.Controls.TabPanels.js")]
	public class TabPanels : AjaxControlToolkit.ScriptControlBase
	{
		#region constants

		private const string DEFAULT_CSS_CLASS = "tabPanels";
		private const string VSK_VISIBLE_INDEX = "vi";

		#endregion

		public TabPanels() : base(HtmlTextWriterTag.Div)
		{
			TabPanelItems = new List<TabPanelItem>();
			this.CssClass = DEFAULT_CSS_CLASS;
		}

		public List<TabPanelItem> TabPanelItems
		{
			get; set;
		}

		[ExtenderControlProperty]
		public string TabPanelItemList
		{
			get
			{
				System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

				// Serializes Name, PanelClientId and Visible for every item; an empty list gives
				// [].
				return serializer.Serialize(TabPanelItems);
			}
		}

		public void SetVisibleIndex(int index)
		{
			for (int i = 0; i < TabPanelItems.Count; i++)
			{
				TabPanelItem item = TabPanelItems[i];
				// An index outside 0 to Count-1 hides every item but is still stored in view
				// state.
				if (i == index)
				{
					item.Visible = true;
				}
				else
				{
					item.Visible = false;
				}
			}

			ViewState[VSK_VISIBLE_INDEX] = index;
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);

			if (Page.IsPostBack)
			{
				if (ViewState[VSK_VISIBLE_INDEX] != null)
				{
					SetVisibleIndex((int)ViewState[VSK_VISIBLE_INDEX]);
				}
			}
		}
	}

	public class TabPanelItem
	{
		public string Name
		{
			get; set;
		}

		public string PanelClientId
		{
			get; set;
		}

		public bool Visible
		{
			get; set;
		}
	}
}
