/*
 * Code-behind for a comment-list control: it adds the comment web service to the page only for
 * signed-in users, and reports whether the current user may manage the comments of the photo named
 * in the URL.
 */
using System;
using System.Web;
using System.Web.UI;
using OpenPhotoAlbum.BusinessLogics;

namespace OpenPhotoAlbum.Controls
{
	public class CommentList : UserControl
	{
		protected ScriptManagerProxy scriptManagerProxy;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			if (!String.IsNullOrEmpty(HttpContext.Current.User.Identity.Name))
			{
				scriptManagerProxy.Services.Add(new ServiceReference("~/My/Comments.asmx"));
			}
		}

		public bool IsCommentsOwner
		{
			get
			{
				// Administrators qualify for every photo without looking up the owner; anyone else
				// must match the photo owner's name, ignoring case.
				if (HttpContext.Current.User.IsInRole(RoleNames.Administrator))
				{
					return true;
				}

				String photoOwner = PhotoManager.Instance.GetUserName(UrlContext.PhotoId);

				return photoOwner.Equals(HttpContext.Current.User.Identity.Name, StringComparison.InvariantCultureIgnoreCase);
			}
		}
	}
}
