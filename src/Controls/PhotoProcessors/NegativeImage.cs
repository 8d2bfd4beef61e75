/*
 * Re-renders an uploaded image in two GDI+ colour-matrix passes and re-encodes the result as JPEG
 * at quality 90. The first pass scales each colour channel by 0.99 and adds 0.04. The second pass
 * multiplies each colour channel by -1. Every bitmap, attribute set and stream is disposed before
 * the encoded bytes are returned.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
	public class NegativeImage : IPhotoProcessor
	{
		#region IPhotoProcessor Members

		public byte[] Process(byte[] input)
		{
			MemoryStream lastMemoryStream = new MemoryStream(input);
			Bitmap bitmap = new Bitmap(lastMemoryStream);
			Bitmap bmpNew1 = new Bitmap(bitmap.Width, bitmap.Height);
			Bitmap bmpNew2 = new Bitmap(bitmap.Width, bitmap.Height);

			ImageAttributes attribs1 = new ImageAttributes();
			ColorMatrix matrix1 = new ColorMatrix();
			// With components on a 0 to 1 scale, channel 0 becomes 0.04 and channel 1.0 becomes
			// 1.03, which GDI+ clamps to 1.0; alpha is kept at 1.0.
			matrix1.Matrix00 = matrix1.Matrix11 = matrix1.Matrix22 = 0.99f;
			matrix1.Matrix33 = matrix1.Matrix44 = 1.0f;
			matrix1.Matrix40 = matrix1.Matrix41 = matrix1.Matrix42 = 0.04f;
			attribs1.SetColorMatrix(matrix1);

			Graphics g1 = Graphics.FromImage(bmpNew2);
			g1.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attribs1);
			g1.Dispose();

			ImageAttributes attribs2 = new ImageAttributes();
			ColorMatrix matrix2 = new ColorMatrix();
			// Only the three colour diagonals are set, with no offset row, so alpha passes through
			// unchanged.
			matrix2.Matrix00 = matrix2.Matrix11 = matrix2.Matrix22 = -1f;
			attribs2.SetColorMatrix(matrix2);

			Graphics g2 = Graphics.FromImage(bmpNew1);
			g2.DrawImage(bmpNew2, new Rectangle(0, 0, bmpNew2.Width, bmpNew2.Height), 0, 0, bmpNew2.Width, bmpNew2.Height, GraphicsUnit.Pixel, attribs2);
			g2.Dispose();

			ImageCodecInfo[] ici = ImageCodecInfo.GetImageEncoders();
			ImageCodecInfo imageCI = null;
			// The loop keeps the last encoder whose MIME type is image/jpeg; if none matches,
			// imageCI stays null.
			foreach (ImageCodecInfo i in ici)
			{
				if (i.MimeType == "image/jpeg")
				{
					imageCI = i;
				}
			}
			EncoderParameters eps = new EncoderParameters();
			eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);

			MemoryStream ms = new MemoryStream();
			bmpNew1.Save(ms, imageCI, eps);

			bmpNew2.Dispose();
			bmpNew1.Dispose();
			attribs1.Dispose();
			attribs2.Dispose();
			// The source bitmap is released before its stream is closed, because a Bitmap built
			// from a stream needs that stream for its whole lifetime.
			bitmap.Dispose();
			lastMemoryStream.Close();

			return ms.ToArray();
		}

		#endregion
	}
}
