/*
 * Builds an offset matrix for an oil-painting look. Each coordinate is snapped down to a 4-pixel
 * block, jittered by -5 to 5 and clamped to the image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
	public class OilPainting : Offset
	{
		private Random _rn = new Random();

		public override void ConfigureOffsetMatrix(Point[,] offsetMatrix, int width, int height)
		{
			for (int i = 0; i < height; ++i)
			{
				for (int j = 0; j < width; ++j)
				{
					// For example, j = 6 gives 6 - 2 = 4 plus jitter, so x falls in -1..9, and -1
					// is clamped to 0.
					int x = j + _rn.Next(-5, 6) - j % 4;
					int y = i + _rn.Next(-5, 6) - i % 4;

					if (x < 0)
					{
						x = 0;
					}
					else if (x > width - 1)
					{
						x = width - 1;
					}

					if (y <= 0)
					{
						y = 0;
					}
					else if (y > height - 1)
					{
						y = height - 1;
					}

					offsetMatrix[i, j] = new Point(x, y);
				}
			}
		}
	}
}
