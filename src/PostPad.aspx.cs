/*
 * Page hosting the post pad control. When a photo is posted, it shrinks the image and draws it
 * onto a shared canvas image file at the chosen offset and angle. It then saves the canvas back to
 * the same file and drops PhotoPipe's cached canvas so the next read reloads it.
 */
using System;
using System.Web;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using System.IO;
using System.Drawing;

namespace OpenPhotoAlbum
{
	/// <summary>
	/// PostPad
	/// </summary>
	public class PostPad : AlbumPage
	{
		#region //--Fields

		/// <summary>
		/// The posted image is passed to ResizePhoto with 120 by 90 as its limits.
		/// </summary>
		private const int POST_MAX_WIDTH = 120;
		private const int POST_MAX_HEIGHT = 90;

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected OpenPhotoAlbum.Controls.PostPad postPad;

		#endregion

		#region //--Event Handlers

		/// <summary>
		/// 페이지 초기화 이벤트를 처리합니다.
		/// </summary>
		/// <param name="e">이벤트 인자입니다.</param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this.postPad.CancelButtonText = Resources.Strings.Cancel;
			this.postPad.ChooseLocationText = Resources.Strings.PostPad_ChooseLocation;
			this.postPad.SelectText = Resources.Strings.PostPad_SelectFile;
			this.postPad.SubmitButtonText = Resources.Strings.PostPad_PostIt;
			this.postPad.WaitText = Resources.Strings.My_UploadingPhoto;

			this.postPad.PhotoPosted += new OpenPhotoAlbum.Controls.PostPad.PostPadEventHandler(postPad_PhotoPosted);
		}

		protected void postPad_PhotoPosted(object sender, PostPadEventArgs e)
		{
			// Opened read-only over the posted bytes. Only Close is called on it afterwards; the
			// resize reads e.Data directly.
			MemoryStream stream = new MemoryStream(e.Data, false);

			string sketchpadPath = HttpContext.Current.Server.MapPath(Links.PostPadCanvas);

			// One post at a time reads, draws on and writes the canvas file, and the canvas is not
			// served while it is written.
			lock (PhotoPipe.postPadCanvasCache_LockSignal)
			{
				Bitmap result;

				// A Bitmap made from a file keeps that file open, so the sketchpad must be
				// disposed when this block ends, before result.Save writes to the same path.
				using (Bitmap sketchpad = new Bitmap(sketchpadPath))
				using (Image resized = PhotoManager.Instance.ResizePhoto(e.Data, POST_MAX_WIDTH, POST_MAX_HEIGHT))
				using (Bitmap photo = new Bitmap(resized))
				{
					result = PostPadProcessor.Instance.PostOnCanvas(sketchpad, photo, e.OffsetX, e.OffsetY, e.Angle);
				}

				result.Save(sketchpadPath);
				result.Dispose();

				stream.Close();

				// Cleared inside the lock, so the next request loads the newly saved canvas
				// instead of the old cached one.
				PhotoPipe.postPadCanvasCache = null;
			}
		}

		#endregion
	}
}
