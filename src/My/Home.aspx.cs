/*
 * Runs the signed-in user's home page, which lists their albums and has tabs for creating an album
 * and for showing the public sharing address. OnInit builds the tabs, fills in the sharing address
 * and hooks up the repeater events. OnLoad binds the albums on every request. The create and
 * delete handlers then bind again after their change. Each album row gets a cover thumbnail link,
 * in-place editable title and description, dates, a confirmed delete button and tooltips. The
 * newly created album has its description opened for editing right away.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.My
{
    public class Home : AlbumPage
    {
        protected ScriptManagerProxy scriptManagerProxy;
        protected TabPanels tabPanels;
        protected TabPanel pnlCreateNewAlbum;
        protected Literal ltrAlbumTitle;
        protected TextBox tbAlbumTitle;
        protected Button btnCreateAlbum;
        protected TabPanel pnlSharingAddress;
        protected Literal ltrSharingAddress;
        protected HyperLink hlVisit;
        protected Repeater rptAlbums;
        protected Panel pnlTooltipParent;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.Format(Resources.Strings.Title_My_Home, HttpContext.Current.User.Identity.Name);
            // Both tabs are added with Visible false, so neither is open when the page first
            // appears.
            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.My_CreateNewAlbum,
                PanelClientId = pnlCreateNewAlbum.ClientID,
                Visible = false,
            });

            tabPanels.TabPanelItems.Add(new TabPanelItem()
            {
                Name = Resources.Strings.SharingAddress,
                PanelClientId = pnlSharingAddress.ClientID,
                Visible = false,
            });

            string sharedHomeUrl = UrlContext.BuildSharedHomeUrl(User.Identity.Name);

            // The literal gets the complete address, including scheme and host, HTML-encoded
            // because a Literal writes its text as it is. The Visit link uses the same address as
            // a path only.
            ltrSharingAddress.Text = System.Web.HttpUtility.HtmlEncode(Links.ToFullPath(sharedHomeUrl));
            hlVisit.Text = Resources.Strings.VisitThisAddress;
            hlVisit.NavigateUrl = sharedHomeUrl;

            btnCreateAlbum.Text = Resources.Strings.Create;
            btnCreateAlbum.Click += new EventHandler(btnCreateAlbum_Click);

            ltrAlbumTitle.Text = string.Format(CultureInfo.CurrentCulture, "{0}{1}", Resources.Strings.Title, Resources.Strings.Colon);
            rptAlbums.ItemDataBound += new RepeaterItemEventHandler(rptAlbums_ItemDataBound);
            rptAlbums.ItemCommand += new RepeaterCommandEventHandler(rptAlbums_ItemCommand);
        }

        protected void btnCreateAlbum_Click(object sender, EventArgs e)
        {
            // The new album's id is kept so the next bind can open its description for editing.
            // LoadAlbums then binds again, because the list was already bound in OnLoad before
            // this handler ran.
            _newlyCreatedAlbum = AlbumManager.Instance.CreateNewAlbum(UserId, tbAlbumTitle.Text, Resources.Strings.My_Album_DefaultDescription);
            LoadAlbums();
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(Resources.Strings.My_Home, RawUrl);
        }

        protected void rptAlbums_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Commands without a name or an argument are ignored.
            if (string.IsNullOrEmpty(e.CommandName) || e.CommandArgument == null)
            {
                return;
            }

            if (e.CommandName == CMD_DELETE)
            {
                // The argument is the album id string set on the delete button when the row was
                // bound. Text that is not a Guid makes the constructor throw.
                Guid albumId = new Guid(e.CommandArgument.ToString());
                AlbumManager.Instance.DeleteAlbum(albumId);
                LoadAlbums();
            }
        }

        protected void rptAlbums_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no Album data item, so the cast gives null
            // and the item is skipped.
            DbAccess.Album album = e.Item.DataItem as DbAccess.Album;
            if (album == null)
            {
                return;
            }

            HyperLink link = (HyperLink)e.Item.FindControl(ID_ALBUM_THUMBNAIL);
            InplaceEditLabel lblTitle = (InplaceEditLabel)e.Item.FindControl(ID_ALBUM_TITLE);
            InplaceEditLabel lblDescription = (InplaceEditLabel)e.Item.FindControl(ID_ALBUM_DESCRIPTION);
            Label lblCreation = (Label)e.Item.FindControl(ID_ALBUM_CREATION_DATE);
            Label lblLastModification = (Label)e.Item.FindControl(ID_ALBUM_LAST_MODIFICATION_DATE);
            AlbumLinkButton btnDelete = (AlbumLinkButton)e.Item.FindControl(ID_ALBUM_DELETE);
            TooltipExtender ttTitle = (TooltipExtender)e.Item.FindControl(ID_ALBUM_TITLE_TOOLTIP);
            TooltipExtender ttDescription = (TooltipExtender)e.Item.FindControl(ID_ALBUM_DESCRIPTION_TOOLTIP);
            TooltipExtender ttDelete = (TooltipExtender)e.Item.FindControl(ID_ALBUM_DELETE_TOOLTIP);

            // _currentPage is never assigned in this class, so it is always 0 here. The last
            // argument is also fixed at 0.
            link.NavigateUrl = UrlContext.BuildMyAlbumUrl(_currentPage, album.AlbumId, album.AlbumTitle, 0);
            Guid albumCoverPhotoId = AlbumManager.Instance.GetAlbumCover(album.AlbumId);
            link.ImageUrl = UrlContext.BuildPhotoPipeUrl(albumCoverPhotoId, PhotoTypes.AlbumCover);

            lblTitle.Text = album.AlbumTitle;
            // ContextData1 names the field being edited, ContextData2 holds the album id, and
            // ContextData3 lists the client ids of the elements to refresh, joined by "|". A title
            // edit refreshes both the last-modification label and the thumbnail link; a
            // description edit refreshes only the label.
            lblTitle.ContextData1 = "title";
            lblTitle.ContextData2 = album.AlbumId.ToString();
            lblTitle.ContextData3 = lblLastModification.ClientID + "|" + link.ClientID;
            lblTitle.TooltipBehaviorId = ttTitle.BehaviorID;
            lblDescription.Text = album.AlbumDescription;
            lblDescription.ContextData1 = "description";
            lblDescription.ContextData2 = album.AlbumId.ToString();
            lblDescription.ContextData3 = lblLastModification.ClientID;
            lblDescription.IsMultiLine = true;
            lblDescription.TooltipBehaviorId = ttDescription.BehaviorID;
            // During the bind in OnLoad the field still holds Guid.Empty. Only the bind that
            // follows a create click can match a real album, and only that album's description
            // opens in edit mode.
            if (_newlyCreatedAlbum.Equals(album.AlbumId))
            {
                lblDescription.IsEditing = true;
            }

            lblCreation.Text = string.Format(CultureInfo.CurrentCulture, Resources.Strings.My_Album_CreationDate, album.AlbumCreationDate.ToShortDateString());
            // Albums that have never been modified show no modification text instead of a date.
            if (album.AlbumModificationDate != null)
            {
                lblLastModification.Text = string.Format(CultureInfo.CurrentCulture, Resources.Strings.My_Album_LastModificationDate, album.AlbumModificationDate.Value.ToShortDateString());
            }
            else
            {
                lblLastModification.Text = string.Empty;
            }

            btnDelete.Text = Resources.Strings.Delete;
            btnDelete.CommandName = CMD_DELETE;
            btnDelete.CommandArgument = album.AlbumId.ToString();
            // The client-side confirm dialog stops the postback when the user cancels, so the
            // delete command only reaches the server after confirmation.
            btnDelete.OnClientClick = StringUtility.GetConfirmJs(Resources.Strings.My_Confirm_DeleteAlbum);

            ttTitle.Text = Resources.Strings.Tooltip_ClickToEdit;
            ttTitle.ParentElementId = pnlTooltipParent.ClientID;
            ttDescription.Text = Resources.Strings.Tooltip_ClickToEdit;
            ttDescription.ParentElementId = pnlTooltipParent.ClientID;
            ttDelete.Text = Resources.Strings.Tooltip_DeleteAlbum;
            ttDelete.ParentElementId = pnlTooltipParent.ClientID;
        }

        /// <summary>
        /// The albums are bound on every request, including postbacks, so the repeater items exist
        /// again before the button events run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadAlbums();
        }

        private void LoadAlbums()
        {
            rptAlbums.DataSource = AlbumManager.Instance.GetAlbums(UserId);
            rptAlbums.DataBind();
        }


        /// <summary>
        /// Page number passed to the album links; it stays at its default of 0.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Id of the album created during this request. Guid.Empty means no album was created.
        /// </summary>
        private Guid _newlyCreatedAlbum = Guid.Empty;

        private const string ID_CREATING = "ltrCreating";
        /// <summary>
        /// FindControl looks these names up inside each repeater item, so each one must equal a
        /// control ID in the item template.
        /// </summary>
        private const string ID_ALBUM_THUMBNAIL = "hlAlbum";
        private const string ID_ALBUM_TITLE = "lblTitle";
        private const string ID_ALBUM_DESCRIPTION = "lblDescription";
        private const string ID_ALBUM_CREATION_DATE = "lblCreationDate";
        private const string ID_ALBUM_LAST_MODIFICATION_DATE = "lblLastModificationDate";
        private const string ID_ALBUM_DELETE = "linkBtnDelete";
        private const string ID_ALBUM_TITLE_TOOLTIP = "ttTitle";
        private const string ID_ALBUM_DESCRIPTION_TOOLTIP = "ttDescription";
        private const string ID_ALBUM_DELETE_TOOLTIP = "ttDelete";
        private const string CMD_DELETE = "del";
    }
}
