/*
 * Renders one shared photo's details page and its breadcrumb trail. OnInit fills the title, image,
 * description and upload date from CurrentPhoto, and AppendSiteMapNodes adds breadcrumbs only when
 * the master page is a Shared page with a user. CurrentPhoto caches the photo in _photo, so the
 * first access from either method may throw PhotoNotFoundException.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;

// Photo details shared page
//
// == URI parameters ==
// <<See remarks of OpenPhotoAlbum.Controls.UrlContext>> 

namespace OpenPhotoAlbum.Shared
{
    public partial class Photo : AlbumPage
    {
        private DbAccess.Photo _photo;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.Format(Resources.Strings.Title_Shared_Photo,
                CurrentPhoto.Album.AlbumTitle, CurrentPhoto.PhotoTitle);

            imgPhoto.ImageUrl = UrlContext.BuildPhotoPipeUrl(CurrentPhoto.PhotoId, PhotoTypes.FullSize);

            // Literal controls emit raw text, so encoding keeps markup in a title from rendering.
            lblTitle.Text = HttpUtility.HtmlEncode(CurrentPhoto.PhotoTitle);

            // Encoding runs before newlines become <br /> tags, so only the inserted breaks are
            // markup; e.g. "a<b\nc" renders as "a&lt;b<br />c".
            if (String.IsNullOrEmpty(CurrentPhoto.PhotoDescription))
                lblDescription.Text = String.Empty;
            else
                lblDescription.Text = HttpUtility.HtmlEncode(CurrentPhoto.PhotoDescription).Replace("\n", "<br />");

            lblCreationDate.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Strings.My_UploadDate,
                CurrentPhoto.PhotoCreationDate.ToLongDateString());

        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            Shared parent = Master as Shared;

            if (parent == null)
                return;

            OpenPhotoAlbum.DbAccess.User user = parent.User;

            if (user == null)
                return;

            // Nodes go in order Home, owner's shared home, album, photo, so the trail runs from
            // broadest to this page.
            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(StringUtility.Format(Resources.Strings.Shared_Title, user.UserName),
                UrlContext.BuildSharedHomeUrl(user.UserId));
            provider.AppendSiteMapNode(CurrentPhoto.Album.AlbumTitle, 
                UrlContext.BuildSharedAlbumUrl(CurrentPhoto.AlbumId));
            // RawUrl links the last crumb back to the current request, query string included.
            provider.AppendSiteMapNode(CurrentPhoto.PhotoTitle, RawUrl);
        }

        public DbAccess.Photo CurrentPhoto
        {
            get
            {
                // The photo is loaded once per request and reused; if no photo matches
                // UrlContext.PhotoId, PhotoNotFoundException is thrown.
                if (_photo == null)
                    _photo = PhotoManager.Instance.GetPhoto(UrlContext.PhotoId);

                if (_photo == null)
                    throw new PhotoNotFoundException();

                return _photo;
            }
        }

    }
}
