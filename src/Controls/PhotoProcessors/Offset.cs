/*
 * Base for pixel-displacement effects. A subclass fills a matrix that names, for each output
 * pixel, the source pixel to copy. Process decodes the input, calls ConfigureOffsetMatrix, copies
 * pixels through the matrix and returns the result encoded as JPEG.
 */
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
	public abstract class Offset : IPhotoProcessor
	{
		private Point[,] OffsetMatrix
		{
			get;
			set;
		}

		public abstract void ConfigureOffsetMatrix(Point[,] offsetMatrix, int width, int height);

		public byte[] Process(byte[] input)
		{
			MemoryStream originalStream = new MemoryStream(input);

			Bitmap originalBitmap = new Bitmap(originalStream);

			int width = originalBitmap.Width;
			int height = originalBitmap.Height;

			// The matrix is indexed [row, column], and each Point holds X as the source column and
			// Y as the source row.
			this.OffsetMatrix = new Point[height, width];

			this.ConfigureOffsetMatrix(this.OffsetMatrix, width, height);

			// All source pixels are read into this array first, so the remapping loop does not
			// call GetPixel on the bitmap again.
			Color[,] pixelMatrix = new Color[height, width];

			int i, j;
			for (i = 0; i < height; ++i)
			{
				for (j = 0; j < width; ++j)
				{
					pixelMatrix[i, j] = originalBitmap.GetPixel(j, i);
				}
			}

			Bitmap offsetedBitmap = new Bitmap(width, height);

			int k, l;
			Point pt;
			for (k = 0; k < height; ++k)
			{
				for (l = 0; l < width; ++l)
				{
					pt = this.OffsetMatrix[k, l];
					// Reading pixelMatrix[pt.Y, pt.X] depends on the subclass keeping both
					// coordinates within the image.
					offsetedBitmap.SetPixel(l, k, pixelMatrix[pt.Y, pt.X]);
				}
			}

			// Of the installed encoders, the last one with the JPEG MIME type is kept.
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			ImageCodecInfo encoder = null;
			foreach (ImageCodecInfo enc in encoders)
			{
				if (enc.MimeType == "image/jpeg")
				{
					encoder = enc;
				}
			}

			EncoderParameters encoderParameters = new EncoderParameters();
			// The result is always JPEG at quality 75, whatever format the input was in.
			encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 75L);

			MemoryStream offsetedStream = new MemoryStream();
			offsetedBitmap.Save(offsetedStream, encoder, encoderParameters);

			offsetedBitmap.Dispose();
			originalBitmap.Dispose();

			originalStream.Close();

			return offsetedStream.ToArray();
		}
	}
}
