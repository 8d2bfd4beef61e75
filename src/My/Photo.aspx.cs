/*
 * Page showing one of the user's own photos. OnInit sets the title, registers two hidden tab
 * panels and wires the delete link. AppendSiteMapNodes, which AlbumPage calls from OnLoad after
 * clearing the provider in OnInit, adds the breadcrumb chain. OnLoad fills the image, the editable
 * labels and the sharing address. The photo is loaded once through CurrentPhoto, and the remaining
 * properties build visual-effect URLs for the markup.
 */
using System;
using System.Web;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.Controls.PhotoProcessors;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.My
{
	/// <summary>
	/// My.Photo
	/// </summary>
	public class Photo : AlbumPage
	{
		protected System.Web.UI.ScriptManagerProxy scriptManagerProxy;
		protected OpenPhotoAlbum.Controls.TabPanels tabPanels;
		protected OpenPhotoAlbum.Controls.InplaceEditLabel lblTitle;
		protected System.Web.UI.WebControls.Image imgPhoto;
		protected OpenPhotoAlbum.Controls.InplaceEditLabel lblDescription;
		protected System.Web.UI.WebControls.Label lblCreationDate;
		protected OpenPhotoAlbum.Controls.AlbumCommandLinkButton linkBtnDelete;
		protected OpenPhotoAlbum.Controls.TooltipExtender ttTitle;
		protected OpenPhotoAlbum.Controls.TooltipExtender ttDescription;
		protected OpenPhotoAlbum.Controls.TabPanel pnlSharingAddress;
		protected System.Web.UI.WebControls.Literal ltrSharingAddress;
		protected System.Web.UI.WebControls.HyperLink hlVisit;
		protected OpenPhotoAlbum.Controls.TabPanel pnlVisualEffects;

		private OpenPhotoAlbum.DbAccess.Photo _photo;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// CurrentPhoto is first read here, so the photo is fetched during init from
			// UrlContext.PhotoId.
			this.Title = StringUtility.Format(Resources.Strings.Title_My_Photo, UrlContext.AlbumTitle, this.CurrentPhoto.PhotoTitle);

			// Tabs refer to their panels by client ID. Both start hidden.
			this.tabPanels.TabPanelItems.Add
			(
				new TabPanelItem()
				{
					Name = Resources.Strings.VE,
					PanelClientId = this.pnlVisualEffects.ClientID,
					Visible = false
				}
			);

			this.tabPanels.TabPanelItems.Add
			(
				new TabPanelItem()
				{
					Name = Resources.Strings.SharingAddress,
					PanelClientId = this.pnlSharingAddress.ClientID,
					Visible = false
				}
			);

			this.hlVisit.Text = Resources.Strings.VisitThisAddress;
            this.hlVisit.Target = "_blank";

            this.linkBtnDelete.Text = Resources.Strings.Delete;
            // The postback handler deletes the photo, and the client-side confirm script runs
            // first so the user can cancel.
            this.linkBtnDelete.Click += new System.EventHandler(linkBtnDelete_Click);
            this.linkBtnDelete.OnClientClick = StringUtility.GetConfirmJs(Resources.Strings.My_Confirm_DeletePhoto);

			this.ttTitle.Text = Resources.Strings.Tooltip_ClickToEdit;
			// Each in-place label is tied to its tooltip through the tooltip's client ID.
			this.lblTitle.TooltipBehaviorId = this.ttTitle.ClientID;

			this.ttDescription.Text = Resources.Strings.Tooltip_ClickToEdit;
			this.lblDescription.TooltipBehaviorId = this.ttDescription.ClientID;
		}

		protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
		{
			base.AppendSiteMapNodes(provider);

			// Order matters: the provider makes each node a child of the previous one, giving Home
			// > My home > album > photo.
			provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
			provider.AppendSiteMapNode(Resources.Strings.My_Home, Links.MyHome);
			provider.AppendSiteMapNode(UrlContext.AlbumTitle, UrlContext.BuildMyAlbumUrl(UrlContext.HomePageNumber, UrlContext.AlbumId, UrlContext.AlbumTitle, UrlContext.AlbumPageNumber));
			// The raw URL is the last node's key, so it must differ from the earlier URLs or
			// AddNode throws.
			provider.AppendSiteMapNode(this.CurrentPhoto.PhotoTitle, this.RawUrl);
		}

		protected void linkBtnDelete_Click(object sender, EventArgs e)
		{
			Guid albumId = PhotoManager.Instance.GetPhoto(UrlContext.PhotoId).AlbumId;

			// The photo's owner must equal the logged-in user's id, otherwise the delete is
			// refused with an exception.
			if (!OwnerCache.Instance.GetPhotoOwner(UrlContext.PhotoId).UserId.Equals(this.UserId))
			{
				throw new OwnerValidationFailureException();
			}

			PhotoManager.Instance.DeletePhoto(UrlContext.PhotoId);

			// After deleting, the browser goes back to the album page with the page numbers taken
			// from the URL.
			Response.Redirect(UrlContext.BuildMyAlbumUrl(UrlContext.HomePageNumber, UrlContext.AlbumId, UrlContext.AlbumTitle, UrlContext.AlbumPageNumber));
		}

		#region //--Properties

		/// <summary>
		/// 사진 정보를 얻는 속성
		/// </summary>
		protected OpenPhotoAlbum.DbAccess.Photo CurrentPhoto
		{
			get
			{
				// The photo is fetched only once per request and cached in _photo.
				if (_photo == null)
				{
					_photo = PhotoManager.Instance.GetPhoto(UrlContext.PhotoId);
				}

				return _photo;
			}
		}

		#endregion

		#region //--Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.imgPhoto.ImageUrl = UrlContext.BuildPhotoPipeUrl(UrlContext.PhotoId, PhotoTypes.FullSize);

			OpenPhotoAlbum.DbAccess.Photo photo = this.CurrentPhoto;

			this.lblTitle.Text = photo.PhotoTitle;
			// The photo id travels with each label so an in-place edit knows which photo to
			// update.
			this.lblTitle.ContextData1 = UrlContext.PhotoId.ToString();

			// A null description becomes an empty string.
			if (string.IsNullOrEmpty(photo.PhotoDescription))
			{
				this.lblDescription.Text = string.Empty;
			}
			else
			{
				this.lblDescription.Text = photo.PhotoDescription;
			}
			this.lblDescription.ContextData1 = UrlContext.PhotoId.ToString();

			this.lblCreationDate.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Strings.My_UploadDate, photo.PhotoCreationDate.ToLongDateString());

			// The literal shows the full address HTML-encoded, while the link uses the relative
			// URL.
			string sharingAddress = UrlContext.BuildSharedPhotoUrl(photo.PhotoId);
			this.ltrSharingAddress.Text = HttpUtility.HtmlEncode(Links.ToFullPath(sharingAddress));
			this.hlVisit.NavigateUrl = sharingAddress;
		}

		public string EdgeDetectionUrl
		{
			get
			{ return UrlContext.BuildPhotoPipeVisualEffectUrl(UrlContext.PhotoId, PhotoTypes.FullSize, VisualEffects.EdgeDetection); }
		}

		public string NegativeImageUrl
		{ get { return UrlContext.BuildPhotoPipeVisualEffectUrl(UrlContext.PhotoId, PhotoTypes.FullSize, VisualEffects.NegativeImage); } }

		public string EmbossUrl
		{ get { return UrlContext.BuildPhotoPipeVisualEffectUrl(UrlContext.PhotoId, PhotoTypes.FullSize, VisualEffects.Emboss); } }

		public string DefaultUrl
		{ get { return UrlContext.BuildPhotoPipeUrl(UrlContext.PhotoId, PhotoTypes.FullSize); } }

		public string UrlFormat
		{
			get
			{ return UrlContext.BuildPhotoPipeVisualEffectUrl(UrlContext.PhotoId, PhotoTypes.FullSize, "{0}"); }
		}

		public string AlbumUrl
		{
			get
			{
				// The album comes from the photo itself rather than from UrlContext, and both page
				// numbers are 0.
				DbAccess.Album album = CurrentPhoto.Album;
				return UrlContext.BuildMyAlbumUrl(0, album.AlbumId, album.AlbumTitle, 0);
			}
		}

		#endregion
	}
}
