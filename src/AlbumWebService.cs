/*
 * Base class for the site's script-callable services. It resolves the logged-in user's id through
 * a cache and offers ownership checks for albums, photos and comments, each of which throws
 * OwnerValidationFailureException when the current user is not the owner.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum
{
	/// <summary>
	/// AlbumWebService
	/// </summary>
	public class AlbumWebService : System.Web.Services.WebService
	{
		/// <summary>
		/// 객체를 초기화합니다.
		/// </summary>
		public AlbumWebService()
		{
		}

		/// <summary>
		/// 로그인한 사용자의 아이디를 얻는 속성
		/// </summary>
		protected Guid UserId
		{
			get
			{
				if (UserManager.Instance.IsUserLoggedIn == false)
				{
					return Guid.Empty;
				}

				string userName = HttpContext.Current.User.Identity.Name;
				// The key is rebuilt on every read from the user name and AlbumPage.SaltUserId,
				// the same inputs AlbumPage uses. SaltUserId gets a new value when the application
				// restarts.
				Guid cacheKey = GuidUtility.Combine(userName, AlbumPage.SaltUserId);

				if (CacheManager.Instance.ContainsKey(cacheKey))
				{
					return CacheManager.Instance.ReadCache<Guid>(cacheKey);
				}

				Guid myId = UserManager.Instance.GetUser(userName).UserId;

				CacheManager.Instance.WriteCache<Guid>(cacheKey, myId);

				return myId;
			}
		}

		#region Validation Methods

		protected bool AssertAlbumOwner(Guid albumId)
		{
			Guid albumOwnerId = OwnerCache.Instance.GetAlbumOwner(albumId).UserId;

			// An empty owner id never passes, so an anonymous caller whose UserId is Guid.Empty
			// cannot match an album without an owner. The method returns true or throws; it never
			// returns false.
			if (albumOwnerId.Equals(Guid.Empty) || albumOwnerId.Equals(this.UserId) == false)
			{
				throw new OwnerValidationFailureException();
			}

			return true;
		}

		protected bool AssertPhotoOwner(Guid photoId)
		{
			Guid photoOwnerId = OwnerCache.Instance.GetPhotoOwner(photoId).UserId;

			if (photoOwnerId.Equals(Guid.Empty) || photoOwnerId.Equals(this.UserId) == false)
			{
				throw new OwnerValidationFailureException();
			}

			return true;
		}

		/// <summary>
		/// 해당 친구가 그 댓글을 달았는지 확인합니다.
		/// </summary>
		protected void AssertCommentOwner(Guid commentId)
		{
			// Administrators may act on any comment, so the owner lookup is skipped for them.
			if (HttpContext.Current.User.IsInRole(RoleNames.Administrator))
			{
				return;
			}

			string commentOwnerName = CommentManager.Instance.GetCommentOwner(commentId);

			// User names are compared ignoring case.
			if (commentOwnerName.Equals(HttpContext.Current.User.Identity.Name, StringComparison.InvariantCultureIgnoreCase) == false)
			{
				throw new OwnerValidationFailureException();
			}
		}

		#endregion
	}
}
