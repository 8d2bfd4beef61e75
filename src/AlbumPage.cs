using System;
using System.Web;
using System.Web.UI;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;

namespace OpenPhotoAlbum
{
	/// <summary>
	/// AlbumPage
	/// </summary>
	public class AlbumPage : Page
	{
		/// <summary>
		/// 사용자의 아이디를 암호화하기 위해 사용하는 값.
		/// </summary>
		/// <remarks>
		/// 애플리케이션이 재시작되면 값이 달라집니다.
		/// </remarks>
		public static readonly Guid SaltUserId = Guid.NewGuid();

		/// <summary>
		/// Per-request cache of the derived cache key. Guid.Empty means it has not been computed
		/// yet, so the combine runs at most once per page instance.
		/// </summary>
		private Guid _cacheKeyUserId = Guid.Empty;

		/// <summary>
		/// 객체를 초기화합니다.
		/// </summary>
		public AlbumPage()
		{
		}

		/// <summary>
		/// Page가 초기화되기 전에 발생합니다.
		/// </summary>
		/// <param name="e">이벤트 인자입니다.</param>
		protected override void OnPreInit(EventArgs e)
		{
			base.OnPreInit(e);

			this.Theme = "Classic";
		}

		/// <summary>
		/// Init 이벤트가 발생할 때 이벤트 처리기를 초기화합니다.
		/// 
		/// 모든 Page 파생 클래스는 이 메서드를 호출해야 Init 이벤트를 받아 처리할 수 있습니다.
		/// 
		/// </summary>
		/// <param name="e">이벤트 인자입니다.</param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// The site map is rebuilt on every request. It is emptied here and refilled in OnLoad
			// by AppendSiteMapNodes, so nodes from an earlier page do not remain.
			this.SiteMapProvider.ClearAllNodes();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Subclasses append in order. The first node appended becomes the root and each later
			// one a child of the previous.
			this.AppendSiteMapNodes(this.SiteMapProvider);
		}

		/// <summary>
		/// 페이지에서 2차 사이트 맵 노드를 제공할 때 오버라이드합니다. 이 메서드는 사이트 맵의 Root 노드를 제외한 나머지 모든 노드를 추가합니다.
		/// </summary>
		/// <param name="provider">노드를 추가할 수 있는 프로바이더입니다.</param>
		protected virtual void AppendSiteMapNodes(AlbumSiteMapProvider provider)
		{
		}

		/// <summary>
		/// 이 Page 인스턴스에서 처리되지 않은 오류를 처리합니다.
		/// </summary>
		/// <param name="e">이벤트 인자입니다.</param>
		protected override void OnError(EventArgs e)
		{
			base.OnError(e);

			// The unhandled exception is read from the current context and logged with the URL as
			// originally requested.
			Exception exception = HttpContext.Current.Error;

			ActionManager.Instance.AddApplicationError(exception, this.RawUrl);
		}

		#region //--Properties

		/// <summary>
		/// 로그인한 사용자의 아이디입니다. 로그인하지 않은 경우 Guid.Empty.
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

				if (_cacheKeyUserId.Equals(Guid.Empty))
				{
					// The key mixes the user name with SaltUserId. After a restart the salt
					// changes, so entries written under the old salt are never found again.
					_cacheKeyUserId = GuidUtility.Combine(userName, AlbumPage.SaltUserId);
				}

				if (CacheManager.Instance.ContainsKey(_cacheKeyUserId))
				{
					return CacheManager.Instance.ReadCache<Guid>(_cacheKeyUserId);
				}

				// Only a cache miss reaches the user lookup. The id found is stored under the
				// salted key.
				Guid myId = UserManager.Instance.GetUser(userName).UserId;

				CacheManager.Instance.WriteCache<Guid>(_cacheKeyUserId, myId);

				return myId;
			}
		}

		private AlbumSiteMapProvider SiteMapProvider
		{
			get
			{
				return (AlbumSiteMapProvider)SiteMap.Provider;
			}
		}

		/// <summary>
		/// URL 재작성 이전의 원본 url입니다.
		/// </summary>
		protected string RawUrl
		{
			get
			{
				return this.Request.RawUrl;
			}
		}

		/// <summary>
		/// 이 애플리케이션의 식별명입니다.
		/// </summary>
		public static string ApplicationName
		{
			get
			{
				// Yields null when "appName" is missing from appSettings.
				return System.Configuration.ConfigurationManager.AppSettings["appName"];
			}
		}

		/// <summary>
		/// Gets or sets the title of the page.
		/// </summary>
		/// <value>
		/// The title of the page.
		/// </value>
		/// <remarks>
		/// HTML special characters ('<', '>', '&' and etc) will be encoded in setter.
		/// </remarks>
		public string Title
		{
			get
			{
				return base.Title;
			}
			set
			{
				// Text is encoded once, on set, and the getter returns the encoded form. Passing
				// already-encoded text encodes it a second time, e.g. "&amp;" becomes "&amp;amp;".
				base.Title = HttpUtility.HtmlEncode(value);
			}
		}

		#endregion
	}
}
