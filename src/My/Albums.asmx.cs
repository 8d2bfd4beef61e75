/*
 * Script-callable service for editing an album's title or description. Each method checks that the
 * caller owns the album, saves the change, and returns the album's last-modification date as
 * localized text.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;

namespace OpenPhotoAlbum.My
{
	[ToolboxItem(false)]
	[WebService(Namespace = "http://tempuri.org/")]
	[ScriptService]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	public class Albums : AlbumWebService
	{
		[WebMethod]
		public string UpdateAlbumTitle(Guid albumId, string albumTitle)
		{
			// If the caller is not the owner, this throws before anything is written.
			AssertAlbumOwner(albumId);

			// The date is read back after the update, so it reflects the change just made.
			AlbumManager.Instance.UpdateAlbumTitle(albumId, albumTitle);

			DateTime lastModificationDate = AlbumManager.Instance.GetLastModificationDate(albumId);
			string lastModificationDateAsString = StringUtility.Format(Resources.Strings.My_Album_LastModificationDate, lastModificationDate.ToShortDateString());

			StringBuilder builder = new StringBuilder();

			// The reply is the album's URL built from the new title, a '|' separator, then the
			// date text, as in "url|date".
			builder.Append(UrlContext.BuildMyAlbumUrl(0, albumId, albumTitle, 0));
			builder.Append('|');
			builder.Append(lastModificationDateAsString);

			return builder.ToString();
		}

		[WebMethod]
		public string UpdateAlbumDescription(Guid albumId, string albumDescription)
		{
			AssertAlbumOwner(albumId);

			AlbumManager.Instance.UpdateAlbumDescription(albumId, albumDescription);

			DateTime lastModificationDate = AlbumManager.Instance.GetLastModificationDate(albumId);
			string lastModificationDateAsString = StringUtility.Format(Resources.Strings.My_Album_LastModificationDate, lastModificationDate.ToShortDateString());

			return lastModificationDateAsString;
		}
	}
}
