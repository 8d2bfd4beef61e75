/*
 * Master page for the signed-in user's own pages. It looks up the logged-in user once per page
 * instance from the identity name. During init it fills the title with the user's name, hides the
 * address literal and points a link to that user's shared home page.
 */
using System;
using System.Web;
using OpenPhotoAlbum;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Shared;

namespace OpenPhotoAlbum.My
{
	/// <summary>
	/// My.My
	/// </summary>
	public class My : System.Web.UI.MasterPage
	{
		#region //--Fields

		protected System.Web.UI.ScriptManagerProxy scriptManagerProxy;
		protected System.Web.UI.WebControls.Literal ltrTitle;
		protected System.Web.UI.WebControls.Literal ltrAddress;
		protected System.Web.UI.WebControls.HyperLink hlSwitchToSharingMode;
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

			// Reading User here runs the lookup, so init fails with an exception when no user is
			// logged in or the name is unknown.
			this.ltrTitle.Text = OpenPhotoAlbum.Controls.StringUtility.FormatAndHtmlEncode(Resources.Strings.Shared_Title, this.User.UserName);

			// The address is shown only on shared pages, so it is emptied and hidden here.
			this.ltrAddress.Text = string.Empty;
			this.ltrAddress.Visible = false;
			this.hlSwitchToSharingMode.Text = Resources.Strings.My_SwitchToSharingMode;
			this.hlSwitchToSharingMode.NavigateUrl = UrlContext.BuildSharedHomeUrl(this.User.UserName);
		}

		#region //--Properties

		/// <summary>
		/// 로그인한 사용자입니다.
		/// </summary>
		public OpenPhotoAlbum.DbAccess.User User
		{
			get
			{
				// The user is cached in _user after the first successful lookup, and later reads
				// reuse it.
				if (_user == null)
				{
					string userName = HttpContext.Current.User.Identity.Name;

					// An empty identity name means nobody is logged in, and a plain Exception is
					// thrown.
					if (string.IsNullOrEmpty(userName))
					{
						throw new Exception();
					}

					_user = UserManager.Instance.GetUser(userName);

					// A name with no matching user raises UserNotFoundException.
					if (_user == null)
					{
						throw new OpenPhotoAlbum.Shared.UserNotFoundException();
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
				return UrlContext.BuildPhotoPipeUserIconUrl(this.User.UserId);
			}
		}

		/// <summary>
		/// 설정 페이지의 Url.
		/// </summary>
		public string SettingsPageUrl
		{
			get
			{
				return UrlContext.BuildMySettingsUrl(2);
			}
		}

		#endregion
	}
}
