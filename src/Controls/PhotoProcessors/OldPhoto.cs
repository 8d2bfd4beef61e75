/*
 * Gives photo bytes an aged look and returns them as JPEG bytes. The input is decoded, each
 * channel of each pixel is lowered by a random amount, with blue lowered most, and the result is
 * clamped and re-encoded at quality 90. Near one random column in the right third, some pixels are
 * lightened to form a faint vertical streak.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class OldPhoto : IPhotoProcessor
    {
        private Random _rn = new Random();

        public byte[] Process(byte[] input)
        {
            MemoryStream stream = new MemoryStream(input);
            Bitmap bmp = new Bitmap(stream);
            int width = bmp.Width;
            int height = bmp.Height;
            // Indexed [row, column], while GetPixel and SetPixel take (x, y), hence the swapped j,
            // i.
            Color[,] clrImg = new Color[height, width];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    clrImg[i, j] = bmp.GetPixel(j, i);
                }
            }
            Color[,] clrImg1 = new Color[height, width];
            int tR, tG, tB;
            // Next excludes its upper bound, so for a width of 300 the streak column is 200 to
            // 299.
            int pos = _rn.Next(width * 2 / 3, width);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    Color clr = clrImg[i, j];
                    tR = clr.R;
                    tG = clr.G;
                    tB = clr.B;
                    // For example, white (255,255,255) minus 50, 45 and 150 becomes (205,210,105),
                    // a yellow-brown tint.
                    tR = tR - _rn.Next(40, 60);
                    tG = tG - _rn.Next(40, 60);
                    tB = tB - _rn.Next(100, 190);


                    // Covers up to five columns around pos, and each pixel there has a one-in-five
                    // chance of being lifted.
                    if (Math.Abs(j - pos) < 3 && _rn.Next(0, 5) == 0)
                    {
                        tR += 35;
                        tG += 35;
                        tB -= 10;
                    }

                    // Clamping is needed because Color.FromArgb throws on values outside 0 to 255.
                    if (tR < 0)
                        tR = 0;
                    if (tG < 0)
                        tG = 0;
                    if (tB < 0)
                        tB = 0;

                    if (tR > 255)
                        tR = 255;
                    if (tG > 255)
                        tG = 255;
                    if (tB > 255)
                        tB = 255;
                    // The three-argument FromArgb makes each output pixel fully opaque.
                    clrImg1[i, j] = Color.FromArgb(tR, tG, tB);

                }
            }
            Bitmap newBmp = new Bitmap(width, height);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    newBmp.SetPixel(j, i, clrImg1[i, j]);
                }
            }

            //将bmp保存流中并转化为byte
            #region~压缩
            //压缩 jpeg会降质  调整jpeg压缩率为高画质
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo ici = null;
            // Keeps the last encoder whose MIME type is image/jpeg.
            foreach (ImageCodecInfo codec in codecs) {
                if (codec.MimeType == "image/jpeg") {
                    ici = codec;
                }
            }
            #endregion
            EncoderParameters ep = new EncoderParameters();
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);
            MemoryStream ms = new MemoryStream();
            newBmp.Save(ms, ici, ep);
            newBmp.Dispose();
            bmp.Dispose();
            // The source stream is closed only after bmp is disposed, because a GDI+ bitmap needs
            // its stream while in use.
            stream.Close();
            return ms.ToArray();
        }
    }
}
