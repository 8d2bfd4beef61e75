/*
 * Rounds the four corners of an image and re-encodes it as JPEG at quality 75. The image is first
 * copied onto a new bitmap with anti-aliasing. Each corner is then handled the same way: a square
 * of side RADIUS at that corner, minus a circle of diameter DIAMETER anchored there, leaves only
 * the sliver outside the arc, and that sliver is painted white.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
	public class RoundedCorners : IPhotoProcessor
	{
		#region constants

		private const int RADIUS = 35;
		/// <summary>
		/// The ellipse boxes are twice the radius so that a quarter of each circle fills its 35 by
		/// 35 corner square.
		/// </summary>
		private const int DIAMETER = RADIUS * 2;

		#endregion

		#region IPhotoProcessor Members

		public byte[] Process(byte[] input)
		{
			MemoryStream lastMemoryStream = new MemoryStream(input);
			Bitmap oldBitmap = new Bitmap(lastMemoryStream);
			int width = oldBitmap.Width;
			int height = oldBitmap.Height;
			Bitmap bmpNew = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(bmpNew);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.DrawImage(oldBitmap, 0, 0, width, height);

			// Top-left corner: the square from (0,0) to (35,35), minus the circle in the box from
			// (0,0) to (70,70).
			Region region1 = new Region(Rectangle.FromLTRB(0, 0, RADIUS, RADIUS));
			GraphicsPath gp1 = new GraphicsPath();
			gp1.AddEllipse(0, 0, DIAMETER, DIAMETER);
			region1.Exclude(gp1);
			g.FillRegion(Brushes.White, region1);

			Region region2 = new Region(Rectangle.FromLTRB(width - RADIUS, 0, width, RADIUS));
			GraphicsPath gp2 = new GraphicsPath();
			// Right-hand ellipses start at width - 71; with width 500 the box spans x 429 to 499,
			// while the corner square spans 465 to 500.
			gp2.AddEllipse(width - DIAMETER - 1, 0, DIAMETER, DIAMETER);
			region2.Exclude(gp2);
			g.FillRegion(Brushes.White, region2);

			Region region3 = new Region(Rectangle.FromLTRB(0, height - RADIUS, RADIUS, height));
			GraphicsPath gp3 = new GraphicsPath();
			// Bottom ellipses start at height - 70, so the box ends exactly at the bottom edge.
			gp3.AddEllipse(0, height - DIAMETER, DIAMETER, DIAMETER);
			region3.Exclude(gp3);
			g.FillRegion(Brushes.White, region3);

			Region region4 = new Region(Rectangle.FromLTRB(width - RADIUS, height - RADIUS, width, height));
			GraphicsPath gp4 = new GraphicsPath();
			gp4.AddEllipse(width - DIAMETER - 1, height - DIAMETER, DIAMETER, DIAMETER);
			region4.Exclude(gp4);
			g.FillRegion(Brushes.White, region4);
			g.Dispose();
			region1.Dispose();
			region2.Dispose();
			region3.Dispose();
			region4.Dispose();
			gp1.Dispose();
			gp2.Dispose();
			gp3.Dispose();
			gp4.Dispose();

			// The loop keeps the last encoder whose MIME type is image/jpeg; if none matches,
			// imageCI stays null.
			ImageCodecInfo[] ici = ImageCodecInfo.GetImageEncoders();
			ImageCodecInfo imageCI = null;
			foreach (ImageCodecInfo i in ici)
			{
				if (i.MimeType == "image/jpeg")
				{
					imageCI = i;
				}
			}
			EncoderParameters eps = new EncoderParameters();
			eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 75L);

			MemoryStream ms = new MemoryStream();
			bmpNew.Save(ms, imageCI, eps);
			bmpNew.Dispose();
			// The source bitmap is disposed before its stream is closed, since a Bitmap built from
			// a stream needs that stream for its lifetime.
			oldBitmap.Dispose();
			lastMemoryStream.Close();

			return ms.ToArray();
		}

		#endregion
	}
}
