/*
 * Maintenance console page. One button clears the application cache and confirms with an alert.
 * Another signs the operator in as the user named in a hidden field. The page also adds its own
 * breadcrumb node.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.Maintainance
{
	public class Default : AlbumPage
	{
		protected HyperLink hlLatestUploadedPhotos;
		protected HyperLink hlLatestCreatedAlbums;
		protected HyperLink hlLatestSubmittedComments;
		protected HyperLink hlActivities;
		protected HyperLink hlServices;
		protected LinkButton linkBtnClearCache;
		protected LinkButton linkBtnLoginAs;
		protected HiddenField hfUserName;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			linkBtnClearCache.Click += new EventHandler(linkBtnClearCache_Click);
		}

		protected void linkBtnClearCache_Click(Object sender, EventArgs e)
		{
			CacheManager.Instance.ClearCache();
			JsMsgBox.Show(this, "All cached data is cleared");
		}

		protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
		{
			base.AppendSiteMapNodes(provider);

			provider.AppendSiteMapNode("Maintainance Console", RawUrl);
		}

		protected void linkBtnLoginAs_Click(Object sender, EventArgs e)
		{
			String userName = hfUserName.Value;
			// An empty field or an unknown user returns without changing who is signed in.
			if (String.IsNullOrEmpty(userName))
			{
				return;
			}

			User user = UserManager.Instance.GetUser(userName);
			if (user == null)
			{
				return;
			}

			// The stored user name replaces the entered one, so the login record and the auth
			// cookie both carry the name as stored.
			userName = user.UserName;
			ActionManager.Instance.AddLoginSuccess(userName);
			// Passing false makes the auth cookie non-persistent, so it lasts only for the browser
			// session.
			FormsAuthentication.SetAuthCookie(userName, false);
			Response.Redirect(Links.MyHome);
		}
	}
}
