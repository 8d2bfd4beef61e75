/*
 * Fills the point matrix that the Offset base class receives through this override, with one point
 * per pixel, based on the 10-pixel block the pixel lies in. Inside a block the point is the
 * block's top-left corner. On a block's first column or first row, the point moves 20 pixels
 * further in that direction and is then clamped into the image.
 */
using System.Drawing;


namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class Mosaic : Offset
    {
        private const int SIDE_LENGTH = 10;

        public override void ConfigureOffsetMatrix(Point[,] offsetMatrix, int width, int height)
        {
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    // Example with width 45: j = 23 gives x = 20, and j = 20 starts a block and
                    // gives 40. j = 40 gives 60, which is clamped to 44.
                    int x = j - j % SIDE_LENGTH;
                    int y = i - i % SIDE_LENGTH;

                    if (j % SIDE_LENGTH == 0)
                    {
                        x += SIDE_LENGTH * 2;
                    }

                    if (i % SIDE_LENGTH == 0)
                    {
                        y += SIDE_LENGTH * 2;
                    }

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
