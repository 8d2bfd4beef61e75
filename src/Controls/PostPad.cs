/*
 * Server side of an AJAX Toolkit script control whose client behaviour comes from the embedded
 * PostPad.js. The control lets a user upload a photo and place it on a canvas. Properties and
 * events marked for the extender are handed to the client component. The client posts back with an
 * argument that begins with UploadPostedPhoto and carries offsets and an angle. RaisePostBackEvent
 * combines those numbers with the first uploaded file and raises PhotoPosted.
 */
using System;
using System.Web;
using System.Web.UI;
using OpenPhotoAlbum.BusinessLogics;

[assembly: WebResource("OpenPhotoAlbum.Controls.PostPad.js", "text/javascript")]

namespace OpenPhotoAlbum.Controls
{
	[AjaxControlToolkit.ClientScriptResource("OpenPhotoAlbum.Controls.PostPad", "OpenPhotoAlbum.Controls.PostPad.js")]
	public class PostPad : AjaxControlToolkit.ScriptControlBase, IPostBackEventHandler
	{
		#region constants

		public const int POST_PAD_WIDTH = 850;
		public const int POST_PAD_HEIGHT = 350;

		#endregion

		private PostPadEventHandler _photoPosted;

		public delegate void PostPadEventHandler(Object sender, PostPadEventArgs e);

		public event PostPadEventHandler PhotoPosted
		{
			add
			{
				_photoPosted += value;
			}
			remove
			{
				_photoPosted -= value;
			}
		}

		/// <summary>
		/// One Random per control instance, created in the constructor; it feeds Angle.
		/// </summary>
		private Random _random;

		public PostPad() : base(HtmlTextWriterTag.Div)
		{
			_random = new Random();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		[AjaxControlToolkit.ExtenderControlEvent]
		public string OnClientPosted
		{
			get; set;
		}

		[AjaxControlToolkit.ExtenderControlEvent]
		public string OnClientRequestUploading
		{
			get; set;
		}
		[AjaxControlToolkit.ExtenderControlProperty]
		public string SubmitButtonText
		{
			get; set;
		}

		/// <summary>
		/// The unique ID is exposed to the client component; ASP.NET routes a postback to
		/// RaisePostBackEvent by this ID.
		/// </summary>
		[AjaxControlToolkit.ExtenderControlProperty]
		public override string UniqueID
		{
			get
			{
				return base.UniqueID;
			}
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public string CancelButtonText
		{
			get; set;
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public string WaitText
		{
			get; set;
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public string SelectText
		{
			get; set;
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public string ChooseLocationText
		{
			get; set;
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public int Angle
		{
			get
			{
				// Next's upper bound is exclusive, so r is 1, 2 or 3, giving -5, 0 or +5 degrees;
				// separate reads can return different values.
				int r = _random.Next(1, 4);
				if (r == 1)
				{
					return -5;
				}
				else if (r == 2)
				{
					return 0;
				}
				else
				{
					return +5;
				}
			}
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public string CanvasUrl
		{
			get
			{
				return UrlContext.BuildPhotoPipeUrl(Guid.Empty, PhotoTypes.PostPadCanvas);
			}
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public int PostPadWidth
		{
			get
			{
				return POST_PAD_WIDTH;
			}
		}

		[AjaxControlToolkit.ExtenderControlProperty]
		public int PostPadHeight
		{
			get
			{
				return POST_PAD_HEIGHT;
			}
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			// Expected argument form is UploadPostedPhoto|offsetX|offsetY|angle; for example,
			// UploadPostedPhoto|120|40|-5 gives OffsetX 120, OffsetY 40 and Angle -5. Other
			// arguments are ignored.
			if (eventArgument.StartsWith("UploadPostedPhoto"))
			{
				// The first file in the request is taken as the photo, and its bytes are read into
				// a buffer sized to ContentLength.
				HttpPostedFile fileData = HttpContext.Current.Request.Files[0];
				byte[] buffer = new byte[fileData.ContentLength];
				fileData.InputStream.Read(buffer, 0, buffer.Length);
				String[] data = eventArgument.Split('|');
				PostPadEventArgs e = new PostPadEventArgs();
				{
					// A missing field throws IndexOutOfRangeException, and a non-integer one
					// throws FormatException.
					e.OffsetX = Int32.Parse(data[1]);
					e.OffsetY = Int32.Parse(data[2]);
					e.Angle = Int32.Parse(data[3]);
					e.Data = buffer;
				}

				// With no subscriber, the uploaded data is dropped without notice.
				if (_photoPosted != null)
				{
					_photoPosted(this, e);
				}
			}
		}
	}

	/// <summary>
	/// Payload of PhotoPosted: the placement offsets and angle sent by the client, plus the raw
	/// uploaded file bytes.
	/// </summary>
	public class PostPadEventArgs : EventArgs
	{
		public int OffsetX
		{
			get; set;
		}

		public int OffsetY
		{
			get; set;
		}

		public int Angle
		{
			get; set;
		}

		public Byte[] Data
		{
			get; set;
		}
	}
}
