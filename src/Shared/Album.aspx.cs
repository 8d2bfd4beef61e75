/*
 * Shows an album that its owner has shared. The page title comes from the album loaded by the id
 * in the URL, and the breadcrumb runs home, then the owner's shared home, then the album. The
 * album is fetched once per page instance and kept in _album, and the owner comes from the master
 * page.
 */
using System;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Resources;


namespace OpenPhotoAlbum.Shared
{
    public partial class Album : AlbumPage
    {
        private DbAccess.Album _album;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.Format(Strings.Title_Shared_Album, CurrentAlbum.AlbumTitle);
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);

            provider.AppendSiteMapNode(Strings.SC_Home, Links.Default);
            provider.AppendSiteMapNode(StringUtility.Format(Strings.Shared_Title, AlbumOwner.UserName), UrlContext.BuildSharedHomeUrl(AlbumOwner.UserId));
            provider.AppendSiteMapNode(CurrentAlbum.AlbumTitle, RawUrl);
        }

        public User AlbumOwner {
            get {
                // Null when the master page is not a Shared master.
                return (Master as Shared)?.User;
            }
        }

        public DbAccess.Album CurrentAlbum {
            get {
                // A null result is not kept, so each access queries again.
                if (_album == null)
                {
                    _album = AlbumManager.Instance.GetAlbum(UrlContext.AlbumId);
                }
                return _album;
            }
        }
    }
}
