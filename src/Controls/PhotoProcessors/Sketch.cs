/*
 * Renders an image as a pencil-like drawing in black, grey and white, encoded as JPEG at quality
 * 90. The first pass scores each pixel by how far its brightness differs from its direct
 * neighbours (up to four) and maps the score to black, grey or white. The second pass whitens
 * every pixel with fewer than two black neighbours in the first-pass result, which removes
 * isolated marks. Subclasses can tune the two score thresholds through SetThreshold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;


namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class Sketch : IPhotoProcessor
    {
        /// <summary>
        /// Scores above this become black. Scores above _thresholdLevel2 but not above this become
        /// grey, so no grey appears when level2 is at or above level1.
        /// </summary>
        private float _thresholdLevel1 = 0.21f;
        private float _thresholdLevel2 = 0.19f;

        /// <summary>
        /// Process reads the thresholds as it runs, so they must be set before it is called.
        /// </summary>
        protected void SetThreshold(float level1, float level2)
        {
            _thresholdLevel1 = level1;
            _thresholdLevel2 = level2;
        }

        public byte[] Process(byte[] input)
        {
            var ms = new MemoryStream(input);
            var srcBmp = new Bitmap(ms);

            int width = srcBmp.Width;
            int height = srcBmp.Height;

            Color[,] srcArray = new Color[height, width];
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    srcArray[i, j] = srcBmp.GetPixel(j, i);
                }
            }

            Color[,] dstArray = new Color[height, width];
            int value;
            float brightness;
            var values = new List<Color>(4);
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    Color srcColor = srcArray[i, j];
                    brightness = srcColor.GetBrightness();

                    values.Clear();
                    if (j > 0)
                    {
                        values.Add(srcArray[i, j - 1]);
                    }
                    if (j < width - 1)
                    {
                        values.Add(srcArray[i, j + 1]);
                    }
                    if (i > 0)
                    {
                        values.Add(srcArray[i - 1, j]);
                    }
                    if (i < height - 1)
                    {
                        values.Add(srcArray[i + 1, j]);
                    }

                    // The score is a sum, not an average, of absolute differences, so border
                    // pixels with fewer neighbours score lower and darken less easily. Example:
                    // four neighbours each differing by 0.05 sum to 0.2, which is above 0.19 but
                    // not above 0.21, giving grey 172.
                    float brightnessDiff = 0;
                    foreach (var neighbor in values)
                    {
                        brightnessDiff += Math.Abs(neighbor.GetBrightness() - brightness);
                    }
                    if (brightnessDiff > _thresholdLevel1)
                    {
                        value = 0;
                    }
                    else if (brightnessDiff > _thresholdLevel2)
                    {
                        value = 172;
                    }
                    else
                    {
                        value = 255;
                    }

                    dstArray[i, j] = Color.FromArgb(value, value, value);
                }
            }

            // Neighbours are read from a copy of the first pass, so pixels whitened here do not
            // change the count for the pixels after them.
            Color[,] edgeArray = (Color[,])dstArray.Clone();
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    Color dstColor = dstArray[i, j];
                    brightness = dstColor.GetBrightness();

                    values.Clear();
                    if (j > 0)
                    {
                        values.Add(edgeArray[i, j - 1]);
                    }
                    if (j < width - 1)
                    {
                        values.Add(edgeArray[i, j + 1]);
                    }
                    if (i > 0)
                    {
                        values.Add(edgeArray[i - 1, j]);
                    }
                    if (i < height - 1)
                    {
                        values.Add(edgeArray[i + 1, j]);
                    }

                    int dCount = 0;
                    foreach (var neighbor in values)
                    {
                        // Only pure black (value 0) has brightness exactly 0, so grey 172 does not
                        // count.
                        if (neighbor.GetBrightness() == 0)
                        {
                            dCount++;
                        }
                    }

                    // Applies to grey and black pixels alike. Grey survives only next to at least
                    // two black pixels, and a black pixel with fewer than two black neighbours is
                    // whitened too.
                    if (dCount < 2)
                    {
                        dstArray[i, j] = Color.FromArgb(255, 255, 255);
                    }
                }
            }

            var dstBmp = new Bitmap(width, height);
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    dstBmp.SetPixel(j, i, dstArray[i, j]);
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
