/*
 * Lets the signed-in owner manage one album, identified by the album id in the URL. Init sets the
 * title and hidden fields from UrlContext, adds the upload and sharing-address tabs, shows the
 * album's full sharing URL and wires the upload button and the photo repeater's events. Load binds
 * the album's photos on every request; the upload handler and the repeater commands rebind after
 * changing something, since Load has already run before they fire. Each changing action first
 * calls AssertAlbumOwner, which throws OwnerValidationFailureException unless the album belongs to
 * the current user. The upload tab is brought forward after an upload attempt and whenever the
 * album is empty.
 */
using System;
using System.IO;
using System.Linq;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;
using System.Globalization;

namespace OpenPhotoAlbum.My
{
    public class Album : AlbumPage
    {
        /// <summary>
        /// IDs of the controls inside each repeater item; they must match the item template, or
        /// FindControl returns null and binding the item fails with NullReferenceException.
        /// </summary>
        private const string ID_PHOTO_THUMBNAIL = "hlPhoto";
        private const string ID_PHOTO_THUMBNAIL_IMG = "imgPhoto";
        private const string ID_PHOTO_CAPTION = "lblCaption";
        private const string ID_PHOTO_CREATION_DATE = "lblCreationDate";
        private const string ID_PHOTO_DELETE = "linkBtnDelete";
        private const string ID_PHOTO_COVER = "linkBtnCover";
        private const string ID_PHOTO_CAPTION_TOOLTIP = "ttCaption";
        private const string ID_PHOTO_DELETE_TOOLTIP = "ttDelete";
        private const string ID_PHOTO_COVER_TOOLTIP = "ttCover";

        /// <summary>
        /// Command names set on the item link buttons in rptPhotos_ItemDataBound and matched again
        /// in rptPhotos_ItemCommand.
        /// </summary>
        private const string CMD_DELETE = "del";
        private const string CMD_COVER = "cov";

        /// <summary>
        /// File extensions accepted for upload, including the leading dot as Path.GetExtension
        /// returns it.
        /// </summary>
        private const string TYPE_JPG = ".jpg";
        private const string TYPE_JPEG = ".jpeg";
        private const string TYPE_PNG = ".png";
        private const string TYPE_GIF = ".gif";
        private const string TYPE_ICO = ".ico";

        private Guid _newlyUploadedPhoto = Guid.Empty;

        protected System.Web.UI.ScriptManagerProxy scriptManagerProxy;
        protected System.Web.UI.WebControls.HiddenField hfAlbumId;
        protected System.Web.UI.WebControls.HiddenField hfAlbumTitle;
        protected TabPanels tabPanels;
        protected TabPanel pnlUpload;
        protected System.Web.UI.WebControls.Literal lblSelectPhotoFile;
        protected System.Web.UI.WebControls.FileUpload fileUpload;
        protected System.Web.UI.WebControls.Literal lblCaption;
        protected System.Web.UI.WebControls.TextBox tbCaption;
        protected System.Web.UI.WebControls.Button btnUpload;
        protected System.Web.UI.WebControls.Label lblWait;
        protected TabPanel pnlSharingAddress;
        protected System.Web.UI.WebControls.Literal ltrSharingAddress;
        protected System.Web.UI.WebControls.HyperLink hlVisit;
        protected System.Web.UI.UpdatePanel upPhotos;
        protected System.Web.UI.WebControls.Repeater rptPhotos;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.Format(Resources.Strings.Title_My_Album, UrlContext.AlbumTitle);
            hfAlbumId.Value = UrlContext.AlbumId.ToString();
            hfAlbumTitle.Value = UrlContext.AlbumTitle;

            // Tab order matters: the upload tab is index 0, which SetVisibleIndex(0) relies on,
            // and the sharing tab is index 1.
            tabPanels.TabPanelItems.Add(new TabPanelItem() 
            {
                Name = Resources.Strings.My_UploadPhoto,
                PanelClientId = pnlUpload.ClientID,
                Visible = false
            });

            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.SharingAddress,
                PanelClientId = pnlSharingAddress.ClientID,
                Visible = false
            });

            string url = UrlContext.BuildSharedAlbumUrl(UrlContext.AlbumId);
            // HtmlEncode because a Literal writes its text unencoded into the page.
            ltrSharingAddress.Text = System.Web.HttpUtility.HtmlEncode(Links.ToFullPath(url));
            hlVisit.Text = Resources.Strings.VisitThisAddress;
            hlVisit.NavigateUrl = url;

            lblSelectPhotoFile.Text = string.Format(CultureInfo.CurrentCulture, "{0}{1}", Resources.Strings.My_SelectPhotoFile, Resources.Strings.Colon);
            lblCaption.Text = string.Format(CultureInfo.CurrentCulture, "{0}{1}", Resources.Strings.My_PhotoCaption, Resources.Strings.Colon);
            lblWait.Text = Resources.Strings.My_UploadingPhoto;
            btnUpload.Text = Resources.Strings.My_UploadPhotoSubmit;
            // Handlers are attached during Init so they are in place when the button click and
            // repeater commands are raised after Load.
            btnUpload.Click += new EventHandler(btnUpload_Click);
            rptPhotos.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(rptPhotos_ItemDataBound);
            rptPhotos.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(rptPhotos_ItemCommand);

            // Reset on every request; only a successful upload in this request sets it to true.
            AfterUploading = false;
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);
            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(Resources.Strings.My_Home, Links.MyHome);
            provider.AppendSiteMapNode(UrlContext.AlbumTitle, RawUrl);
        }

        #region Event-handlers

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Selects the upload tab first, so it stays forward even when the handler returns
            // early below.
            tabPanels.SetVisibleIndex(0);

            // An empty file name means no file was chosen; the handler returns with no message.
            if (string.IsNullOrEmpty(fileUpload.FileName))
            {
                // Nothing to upload. 
                return;
            }

            // Ownership is checked before any file data is read or saved.
            AssertAlbumOwner();

            string caption = tbCaption.Text;
            // Without a caption the file name stands in: "beach.jpg" gives "beach".
            if (string.IsNullOrEmpty(caption))
            {
                caption = Path.GetFileNameWithoutExtension(fileUpload.FileName);
            }

            // Example: "beach.JPEG" gives ".JPEG", compared against each allowed type with
            // StringUtility.CompareIgnoreCase; a name with no dot gives "" and matches none, so it
            // is rejected.
            string fileExt = Path.GetExtension(fileUpload.FileName);
            if (!StringUtility.CompareIgnoreCase(fileExt, TYPE_JPG) &&
                !StringUtility.CompareIgnoreCase(fileExt, TYPE_JPEG) &&
                !StringUtility.CompareIgnoreCase(fileExt, TYPE_PNG) &&
                !StringUtility.CompareIgnoreCase(fileExt, TYPE_GIF) &&
                !StringUtility.CompareIgnoreCase(fileExt, TYPE_ICO))
            {
                JsMsgBox.Show(this, Resources.Strings.My_BadFileType);
                return;
            }

            // Only ArgumentException from the save becomes a system-error message box; any other
            // exception propagates.
            try
            {
                PhotoManager.Instance.SavePhoto(UrlContext.AlbumId, caption, fileUpload.FileBytes);
            }
            catch (ArgumentException)
            {
                JsMsgBox.Show(this, Resources.Strings.SystemError);
                return;
            }

            // Rebinds so the new photo appears, since OnLoad bound the list before this click
            // handler ran.
            LoadPhotos();

            AfterUploading = true;
        }

        #endregion Event-handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binds on every request, postbacks included, so the repeater is always filled from
            // the current database state.
            LoadPhotos();
        }

        protected void rptPhotos_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            // Items that carry no Photo, such as header, footer or separator items, get no
            // binding.
            DbAccess.Photo p = e.Item.DataItem as DbAccess.Photo;
            if (p == null)
            {
                return;
            }

            System.Web.UI.WebControls.HyperLink lnk = (System.Web.UI.WebControls.HyperLink)e.Item.FindControl(ID_PHOTO_THUMBNAIL);
            System.Web.UI.WebControls.Image img = (System.Web.UI.WebControls.Image)e.Item.FindControl(ID_PHOTO_THUMBNAIL_IMG);
            InplaceEditLabel lblCaption = (InplaceEditLabel)e.Item.FindControl(ID_PHOTO_CAPTION);
            AlbumLinkButton lbtnDelete = (AlbumLinkButton)e.Item.FindControl(ID_PHOTO_DELETE);
            AlbumLinkButton lbtnCover = (AlbumLinkButton)e.Item.FindControl(ID_PHOTO_COVER);
            TooltipExtender ttCaption = (TooltipExtender)e.Item.FindControl(ID_PHOTO_CAPTION_TOOLTIP);
            TooltipExtender ttDelete = (TooltipExtender)e.Item.FindControl(ID_PHOTO_DELETE_TOOLTIP);
            TooltipExtender ttCover = (TooltipExtender)e.Item.FindControl(ID_PHOTO_COVER_TOOLTIP);

            // The photo link carries the current home and album page numbers from the URL along
            // with the photo's id and title.
            lnk.NavigateUrl = UrlContext.BuildMyPhotoUrl(UrlContext.HomePageNumber, UrlContext.AlbumPageNumber, p.PhotoId, p.PhotoTitle);

            // Thumbnail image served by the photo pipe with the "t" command from Keywords.
            img.ImageUrl = UrlContext.BuildPhotoPipeUrl(p.PhotoId, Keywords.PipeCommandThumbnail);
            img.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);

            lblCaption.Text = p.PhotoTitle;
            // The in-place caption editor receives the photo id and the client id of the thumbnail
            // link.
            lblCaption.ContextData1 = p.PhotoId.ToString();
            lblCaption.ContextData2 = lnk.ClientID;
            lblCaption.TooltipBehaviorId = ttCaption.BehaviorID;

            lbtnDelete.Text = Resources.Strings.Delete;
            lbtnDelete.CommandName = CMD_DELETE;
            lbtnDelete.CommandArgument = p.PhotoId.ToString();
            // A confirmation prompt runs in the browser before the delete postback is sent.
            lbtnDelete.OnClientClick = StringUtility.GetConfirmJs(Resources.Strings.My_Confirm_DeletePhoto);

            lbtnCover.Text = Resources.Strings.My_Photo_Cover;
            lbtnCover.CommandName = CMD_COVER;
            lbtnCover.CommandArgument = p.PhotoId.ToString();
            // The current cover photo cannot be made the cover again.
            lbtnCover.Enabled = !p.IsAlbumCover;

            ttCaption.Text = Resources.Strings.Tooltip_ClickToEdit;
            // All three tooltips are attached to the update panel that holds the photo list.
            ttCaption.ParentElementId = upPhotos.ClientID;
            ttDelete.Text = Resources.Strings.Tooltip_DeletePhoto;
            ttDelete.ParentElementId = upPhotos.ClientID;
            ttCover.Text = Resources.Strings.Tooltip_Cover;
            ttCover.ParentElementId = upPhotos.ClientID;
        }

        protected void rptPhotos_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            // Ignores commands that carry no name or no argument.
            if (string.IsNullOrEmpty(e.CommandName) || e.CommandArgument == null)
            {
                return;
            }

            // Ownership is checked before any command is handled, so the caller must own the album
            // even to run an unknown command.
            AssertAlbumOwner();

            if (e.CommandName == CMD_DELETE)
            {
                // Constructing the Guid throws FormatException if the argument is not a
                // well-formed GUID string.
                Guid photoId = new Guid(e.CommandArgument.ToString());

                PhotoManager.Instance.DeletePhoto(photoId);

                LoadPhotos();

                return;
            }

            if (e.CommandName == CMD_COVER)
            {
                Guid photoId = new Guid(e.CommandArgument.ToString());

                // Makes this photo the album cover; the rebind that follows disables its cover
                // button.
                PhotoManager.Instance.SetAsCover(photoId);

                LoadPhotos();

                return;
            }
        }

        /// <summary>
        /// The album can be another user's, since its id comes from the URL.
        /// </summary>
        private void AssertAlbumOwner()
        {
            // Looks up the owner of the URL's album through OwnerCache and compares its UserId
            // with the current user's id.
            if (!OwnerCache.Instance.GetAlbumOwner(UrlContext.AlbumId).UserId.Equals(UserId))
            {
                throw new OwnerValidationFailureException();
            }
        }

        private void LoadPhotos()
        {
            var photos = PhotoManager.Instance.GetPhotos(UrlContext.AlbumId);
            rptPhotos.DataSource = photos;
            rptPhotos.DataBind();

            // An empty album brings the upload tab forward, the only useful action there.
            if (photos.Count() == 0)
            {
                // Activate the upload tab when the album is empty. 
                tabPanels.SetVisibleIndex(0);
            }
        }

        /// <summary>
        /// Set false in OnInit and true at the end of a successful upload, so it is true only for
        /// the request that saved a photo.
        /// </summary>
        public bool AfterUploading
        {
            get;
            set;
        }
    }
}
