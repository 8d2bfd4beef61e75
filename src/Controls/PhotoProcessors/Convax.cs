/*
 * Fills an offset matrix, indexed [row, column], so that each pixel takes its source from a point
 * pulled toward the image centre in proportion to its distance from the centre.
 */
using System;
using System.Drawing;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class Convax : Offset
    {
        public override void ConfigureOffsetMatrix(Point[,] offsetMatrix, int width, int height)
        {
            int centerX = width / 2;
            int centerY = height / 2;
            double maximumDistance = Math.Sqrt(centerX * centerX + centerY * centerY);

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    double distance = Math.Sqrt((i - centerX) * (i - centerX) + (j - centerY) * (j - centerY));
                    // Ratio of this pixel's distance to the corner distance: 0 at the centre,
                    // which maps to itself, and 1 at the corner. Example: 100x100, pixel (25,50),
                    // distance 25, max ≈70.71, ratio ≈0.354, so x = 25*0.354 + 50*0.646 ≈ 41 and
                    // the source is (41,50).
                    double percentage = distance / maximumDistance;

                    offsetMatrix[j, i] = new Point(
                        Convert.ToInt32(i * percentage + centerX * (1 - percentage)),
                        Convert.ToInt32(j * percentage + centerY * (1 - percentage)));
                }
            }
        }
    }
}
