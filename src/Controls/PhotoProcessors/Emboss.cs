/*
 * Turns an image into a grey relief picture encoded as JPEG. The brightness of every pixel is read
 * into an array first. Each output pixel then gets a grey level from the average brightness
 * difference between its direct neighbours (up to four) and itself, offset around a dark grey of
 * 64. The grey levels are copied into a new bitmap and saved at JPEG quality 90, whatever the
 * input format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;


namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class Emboss : IPhotoProcessor
    {
        public byte[] Process(byte[] input)
        {
            var ms = new MemoryStream(input);
            var srcBmp = new Bitmap(ms);

            int width = srcBmp.Width;
            int height = srcBmp.Height;

            float[,] brightness = new float[height, width];
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    brightness[i, j] = srcBmp.GetPixel(j, i).GetBrightness();
                }
            }

            var dstColors = new Color[height, width];
            float value;
            float brightv;
            // Border pixels have three neighbours and corner pixels two, so the average divides by
            // however many were added.
            var values = new List<float>(4);
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    brightv = brightness[i, j];

                    values.Clear();
                    if (j > 0)
                    {
                        values.Add(brightness[i, j - 1]);
                    }
                    if (j < width - 1)
                    {
                        values.Add(brightness[i, j + 1]);
                    }
                    if (i > 0)
                    {
                        values.Add(brightness[i - 1, j]);
                    }
                    if (i < height - 1)
                    {
                        values.Add(brightness[i + 1, j]);
                    }

                    value = 0;
                    foreach (var bright in values)
                    {
                        value += bright - brightv;
                    }
                    value /= values.Count;

                    // Scales the average difference and shifts it to 64, truncating toward zero.
                    // Example: an average of 0.05 gives 64 + 51 = 115, and -0.1 gives 64 - 102 =
                    // -38, which is clamped to 0.
                    int t = 64 + (int) (value*1024);
                    if (t < 0)
                    {
                        t = 0;
                    }
                    else if (t > 255)
                    {
                        t = 255;
                    }

                    // Levels within 7 of 64 are flattened to 64, so nearly flat areas become one
                    // even background. Example: an average of 0.005 gives 69, which is set back to
                    // 64.
                    if (Math.Abs(t - 64) < 8)
                    {
                        t = 64;
                    }

                    dstColors[i, j] = Color.FromArgb(t, t, t);
                }
            }

            var dstBmp = new Bitmap(width, height);
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    dstBmp.SetPixel(j, i, dstColors[i, j]);
                }
            }

            // Uses the last encoder that reports image/jpeg.
            ImageCodecInfo[] AllCodecs = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo jpgCodec = null;
            foreach (var item in AllCodecs)
            {
                if (item.MimeType == "image/jpeg")
                {
                    jpgCodec = item;
                }
            }
            var jpgParameters = new EncoderParameters();
            jpgParameters.Param[0] = new EncoderParameter(Encoder.Quality, 90L);

            var ms2 = new MemoryStream();
            dstBmp.Save(ms2, jpgCodec, jpgParameters);

            dstBmp.Dispose();
            srcBmp.Dispose();
            ms.Close();

            return ms2.ToArray();
        }
    }
}
