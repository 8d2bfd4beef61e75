/*
 * Script-callable web service that pages a user's albums for the client. GetAlbums returns one
 * page as a JSON string of display-ready items. GetTotalPages returns the page count.
 * GetPageNumberOfAlbumInList finds the list page that holds a given album. List mode uses 4 albums
 * a page; otherwise a single page holds everything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Resources;

namespace OpenPhotoAlbum.Shared
{
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[ToolboxItem(false)]
	[ScriptService]
	public class Albums : AlbumWebService
	{
		#region constants

		/// <summary>
		/// int.MaxValue makes the non-list mode a single page holding all albums.
		/// </summary>
		private const int PAGE_SIZE = int.MaxValue;
		private const int PAGE_SIZE_IN_LIST = 4;

		#endregion

		[WebMethod]
		public String GetAlbums(Guid userId, int pageNumber, bool isAlbumList)
		{
			int psize = isAlbumList ? PAGE_SIZE_IN_LIST : PAGE_SIZE;
			// Page numbers start at 1: page 3 in list mode skips 8 albums and takes 4.
			IEnumerable<DbAccess.Album> albums = AlbumManager.Instance.GetAlbums(userId).Skip((pageNumber - 1) * psize).Take(psize);
			// An empty page returns null rather than an empty JSON array.
			if (albums == null || albums.Count() == 0)
			{
				return null;
			}

			List<AlbumDataItem> dataItems = new List<AlbumDataItem>(albums.Count());
			foreach (DbAccess.Album album in albums)
			{
				Guid coverId = AlbumManager.Instance.GetAlbumCover(album.AlbumId);
				// Title and description are HTML-encoded before newlines become <br /> tags, so
				// those tags are the only markup in the description.
				dataItems.Add(new AlbumDataItem()
				{
					Id = album.AlbumId,
					Title = HttpUtility.HtmlEncode(album.AlbumTitle),
					Description = HttpUtility.HtmlEncode(album.AlbumDescription).Replace("\n", "<br />"),
					CreationDate = String.Format(CultureInfo.CurrentCulture, Strings.My_Album_CreationDate, album.AlbumCreationDate.ToShortDateString()),
					ModificationDate = album.AlbumModificationDate.HasValue ? String.Format(CultureInfo.CurrentCulture, Strings.My_Album_LastModificationDate, album.AlbumModificationDate.Value.ToShortDateString()) : null,
					CoverPhotoId = coverId,
					PhotoPipeUrl = UrlContext.BuildPhotoPipeUrl(coverId, PhotoTypes.AlbumCover),
					SharedAlbumUrl = UrlContext.BuildSharedAlbumUrl(album.AlbumId),
					PhotoCount = String.Format(CultureInfo.CurrentCulture, Strings.Shared_PhotoCount, album.Photos.Count)
				});
			}

			return new JavaScriptSerializer().Serialize(dataItems);
		}

		[WebMethod]
		public int GetTotalPages(Guid userId, bool isAlbumList)
		{
			int psize = isAlbumList ? PAGE_SIZE_IN_LIST : PAGE_SIZE;
			User user = UserManager.Instance.GetUser(userId);
			int totalAlbums = user.Albums.Count;
			// Rounds up: 9 albums at 4 a page gives 9/4 = 2 with remainder 1, so 3 pages; 8 albums
			// gives exactly 2; 0 albums gives 0.
			if (totalAlbums % psize == 0)
			{
				return totalAlbums / psize;
			}
			return totalAlbums / psize + 1;
		}

		[WebMethod]
		public int GetPageNumberOfAlbumInList(Guid userId, Guid albumId)
		{
			int index = AlbumManager.Instance.GetAlbumIndex(userId, albumId);
			// An album not found among the user's albums throws instead of returning a page
			// number.
			if (index == -1)
			{
				throw new Exception();
			}
			// Converts a zero-based index to a one-based page: index 5 gives 5/4 + 1 = 2.
			return (index / PAGE_SIZE_IN_LIST) + 1;
		}
	}

	/// <summary>
	/// Shape of each album entry serialized for the client; the dates and photo count are already
	/// formatted, localized text.
	/// </summary>
	public class AlbumDataItem
	{
		public Guid Id
		{
			get; set;
		}

		public String Title
		{
			get; set;
		}

		public String Description
		{
			get; set;
		}

		public String CreationDate
		{
			get; set;
		}

		public String ModificationDate
		{
			get; set;
		}

		public Guid CoverPhotoId
		{
			get; set;
		}

		public String PhotoPipeUrl
		{
			get; set;
		}

		public String SharedAlbumUrl
		{
			get; set;
		}

		public String PhotoCount
		{
			get; set;
		}
	}
}
