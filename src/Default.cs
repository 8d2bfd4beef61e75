/*
 * Renders the site home page. During Init it shows either the anonymous or the registered
 * quick-login panel, fills the promoted and latest photo lists with up to PHOTO_LIST_COUNT photos
 * each through ToListViewItems, and shows the recommended album link only when one exists. On the
 * first GET it lets the cache manager recycle. MySummary gives the signed-in user's photo and
 * comment counts, read from the cache when both are there and recomputed and stored otherwise.
 */
#pragma warning disable 1591

using System;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;

namespace OpenPhotoAlbum
{
    
    public class Default : AlbumPage
    {
        /// <summary>
        /// Random salts drawn when the type loads; GuidUtility.Combine mixes them with the user id
        /// to form the two cache keys in MySummary, and a new process draws new ones.
        /// </summary>
        private static readonly Guid SaltMyPhotos = Guid.NewGuid();
        private static readonly Guid SaltMyComments = Guid.NewGuid();
        
        protected global::System.Web.UI.WebControls.HyperLink hlJoin1;
        
        protected global::System.Web.UI.WebControls.Panel pnlQuickLoginAnonymous;
        
        protected global::System.Web.UI.WebControls.Panel pnlQuickLoginRegistered;
        
        protected global::System.Web.UI.WebControls.HyperLink hlEdit;
        
        protected global::System.Web.UI.WebControls.HyperLink hlPublic;
        protected global::OpenPhotoAlbum.Controls.SingleLineListView lvPromotedPhotos;
        protected global::OpenPhotoAlbum.Controls.MultiLineListView lvLatestPhotos;
        protected global::System.Web.UI.WebControls.Literal ltrRecommendedAlbum;
        protected global::System.Web.UI.WebControls.HyperLink hlRecommendedAlbum;

        /// <summary>
        /// Number of photos requested for each of the two home page lists.
        /// </summary>
        private const int PHOTO_LIST_COUNT = 10;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = StringUtility.AddAppPrefix(Resources.Strings.Title_WebSiteHome);

            // One value drives both panels and the join link, so exactly one panel is visible and
            // the join link shows only to anonymous visitors.
            bool loggedIn = UserManager.Instance.IsUserLoggedIn;
            pnlQuickLoginAnonymous.Visible = !loggedIn;
            pnlQuickLoginRegistered.Visible = loggedIn;

            hlJoin1.Text = Resources.Strings.CreateYourAccount;
            hlJoin1.NavigateUrl = Links.Join;
            hlJoin1.Visible = !loggedIn;

            hlEdit.NavigateUrl = Links.MyHome;
            hlEdit.Text = Resources.Strings.SC_Edit;

            hlPublic.NavigateUrl = UrlContext.BuildSharedHomeUrl(System.Web.HttpContext.Current.User.Identity.Name);
            hlPublic.Text = Resources.Strings.SC_Public;

            lvPromotedPhotos.HeaderText = Resources.Strings.Home_PromotedPhotos;
            // Items are built lazily: ToListViewItems turns each photo into a list item only as
            // AddRange enumerates the result.
            lvPromotedPhotos.Items.AddRange(ToListViewItems(PhotoManager.Instance.GetPromotedPhotos(PHOTO_LIST_COUNT)));
            lvLatestPhotos.HeaderText = Resources.Strings.Home_LatestPhotos;
            lvLatestPhotos.Items.AddRange(ToListViewItems(PhotoManager.Instance.GetLatestUploadedPhotos(PHOTO_LIST_COUNT)));
            // Null when no album is recommended.
            DbAccess.Album album = AlbumManager.Instance.GetRecommendedAlbum();
            ltrRecommendedAlbum.Text = Resources.Strings.Home_RecommendedAlbum;
            // Chained assignment: with no album both the literal and the link are hidden, and the
            // block below is skipped.
            ltrRecommendedAlbum.Visible = hlRecommendedAlbum.Visible = album != null;
            if (album != null)
            {
                hlRecommendedAlbum.Text = album.AlbumTitle;
                hlRecommendedAlbum.NavigateUrl = UrlContext.BuildSharedAlbumUrl(album.AlbumId);
                // The link image is the album's cover photo, served through the photo pipe as an
                // AlbumCover image.
                hlRecommendedAlbum.ImageUrl = UrlContext.BuildPhotoPipeUrl(AlbumManager.Instance.GetAlbumCover(album.AlbumId), PhotoTypes.AlbumCover);
            }
        }

        /// <summary>
        /// Each photo becomes an item with a small-thumbnail pipe URL, a link to its shared photo
        /// page and its title as the name.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<ListViewItem> ToListViewItems(System.Collections.Generic.IEnumerable<DbAccess.Photo> photos)
        {
            foreach (DbAccess.Photo photo in photos)
            {
                yield return new ListViewItem
                {
                    thumbnailUrl = UrlContext.BuildPhotoPipeUrl(photo.PhotoId, PhotoTypes.SmallThumbnail),
                    linkUrl = UrlContext.BuildSharedPhotoUrl(photo.PhotoId),
                    name = photo.PhotoTitle
                };
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only on the first GET, not on postbacks, does the cache get a chance to recycle.
            if (!IsPostBack)
            {
                CacheManager.Instance.RecycleIfNecessary();
            }
        }

        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);
            // Adds the home node after the base nodes, pointing at the current raw URL.
            provider.AppendSiteMapNode(Resources.Strings.SC_Home, RawUrl);
        }

        /// <summary>
        /// Formats the InfoBar_MySummary resource with the user's photo count as {0} and comment
        /// count as {1}.
        /// </summary>
        protected string MySummary
        {
            get
            {
                Guid photoCountKey = GuidUtility.Combine(SaltMyPhotos, UserId);
                Guid commentCountKey = GuidUtility.Combine(SaltMyComments, UserId);
                int photoCount;
                int commentCount;

                // The cache is used only when both counts are present; if either key is missing,
                // both counts come from UserManager and both are written back, so the pair always
                // comes from the same read.
                if (CacheManager.Instance.ContainsKey(photoCountKey) && CacheManager.Instance.ContainsKey(commentCountKey))
                {
                    photoCount = CacheManager.Instance.ReadCache<int>(photoCountKey);
                    commentCount = CacheManager.Instance.ReadCache<int>(commentCountKey);
                }
                else
                {
                    photoCount = UserManager.Instance.GetUserPhotoCount(UserId);
                    commentCount = UserManager.Instance.GetUserCommentCount(UserId);
                    CacheManager.Instance.WriteCache<int>(photoCountKey, photoCount);
                    CacheManager.Instance.WriteCache<int>(commentCountKey, commentCount);
                }

                return StringUtility.Format(Resources.Strings.InfoBar_MySummary, photoCount, commentCount);
            }
        }
    }
}
#pragma warning restore 1591
