/*
 * Master page for shared, read-only album pages. It works out whose album is being viewed from the
 * URL, trying the user id, then the album id, then the photo id, and resolves the owner through
 * OwnerCache. During init it shows the owner's name, the full shared home address and a link to
 * the viewer's own home page.
 */
using System;
using System.Web;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.Shared
{
	/// <summary>
	/// Shared
	/// </summary>
	public class Shared : System.Web.UI.MasterPage
	{
		#region //--Fields

		protected System.Web.UI.ScriptManagerProxy scriptManagerProxy;
		protected System.Web.UI.WebControls.Literal ltrTitle;
		protected System.Web.UI.WebControls.Literal ltrAddress;
		protected System.Web.UI.WebControls.HyperLink hlEditMyAlbum;
		protected System.Web.UI.WebControls.ContentPlaceHolder ph1;

		private OpenPhotoAlbum.DbAccess.User _user;

		#endregion

		/// <summary>
		/// 페이지 초기화 이벤트를 처리합니다.
		/// </summary>
		/// <param name="e">이벤트 인자입니다.</param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Reading User here runs the owner lookup, so init throws when the URL identifies no
			// owner.
			this.ltrTitle.Text = OpenPhotoAlbum.Controls.StringUtility.FormatAndHtmlEncode(Resources.Strings.Shared_Title, this.User.UserName);
			// The address is encoded because it is written into a Literal as raw HTML.
			this.ltrAddress.Text = HttpUtility.HtmlEncode(Links.ToFullPath(UrlContext.BuildSharedHomeUrl(this.User.UserName)));
			this.hlEditMyAlbum.Text = Resources.Strings.Shared_EditMyAlbum;
			this.hlEditMyAlbum.NavigateUrl = UrlContext.BuildMyHomeUrl(0);
		}

		#region //--Properties

		/// <summary>
		/// 공유 모드로 보고 있는 사용자.
		/// </summary>
		public OpenPhotoAlbum.DbAccess.User User
		{
			get
			{
				if (_user == null)
				{
					// The user id in the URL wins over an album id, and an album id wins over a
					// photo id.
					Guid userId = UrlContext.UserId;

					if (userId.Equals(Guid.Empty))
					{
						Guid albumId = UrlContext.AlbumId;

						if (albumId.Equals(Guid.Empty))
						{
							Guid photoId = UrlContext.PhotoId;

							if (UrlContext.PhotoId.Equals(Guid.Empty) == false)
							{
								_user = OwnerCache.Instance.GetPhotoOwner(UrlContext.PhotoId);
							}
						}
						else
						{
							_user = OwnerCache.Instance.GetAlbumOwner(UrlContext.AlbumId);
						}
					}
					else
					{
						_user = OwnerCache.Instance.GetUser(UrlContext.UserId);
					}

					// When all three ids are empty or no owner is found, _user stays null and
					// UserNotFoundException is thrown.
					if (_user == null)
					{
						throw new UserNotFoundException();
					}
				}

				return _user;
			}
		}

		/// <summary>
		/// 친구 아이콘 사진 Url.
		/// </summary>
		public string BuddyIconImageUrl
		{
			get
			{
				// The id stays Guid.Empty when the URL carries no user, album or photo id, and the
				// icon URL is then built from the empty id.
				Guid id = Guid.Empty;

				Guid userId = UrlContext.UserId;

				if (userId.Equals(Guid.Empty) == false)
				{
					id = UrlContext.UserId;
				}
				else
				{
					Guid albumId = UrlContext.AlbumId;

					if (albumId.Equals(Guid.Empty) == false)
					{
						// Unlike User, which goes through OwnerCache, this looks up the owner id
						// through AlbumManager and PhotoManager, in the same order of precedence.
						id = AlbumManager.Instance.GetUserId(UrlContext.AlbumId);
					}
					else if (UrlContext.PhotoId.Equals(Guid.Empty) == false)
					{
						id = PhotoManager.Instance.GetUserId(UrlContext.PhotoId);
					}
				}

				return UrlContext.BuildPhotoPipeUserIconUrl(id);
			}
		}

		#endregion
	}
}
