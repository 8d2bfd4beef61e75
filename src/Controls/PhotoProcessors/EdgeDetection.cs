/*
 * Turns encoded image bytes into an edge map and returns it as JPEG bytes. Pixels are first copied
 * into a row-major Color array. Each output pixel is computed from that unchanged input array, and
 * the result is written to a new bitmap and encoded at quality 90.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class EdgeDetection : IPhotoProcessor
    {
        public byte[] Process(byte[] input)
        {
            MemoryStream inputStream = new MemoryStream(input);
            Bitmap inputBitmap = new Bitmap(inputStream);
            int width = inputBitmap.Width;
            int height = inputBitmap.Height;
            Color[,] inputLookup = new Color[height, width];
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    inputLookup[row, col] = inputBitmap.GetPixel(col, row);
                }
            }
            // A separate output array keeps computed values from feeding into neighbours processed
            // later.
            Color[,] outputLookup = new Color[height, width];
            List<Color> surroundingPixels = new List<Color>(4);
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    Color center = inputLookup[row, col];
                    int r = center.R;
                    int g = center.G;
                    int b = center.B;
                    surroundingPixels.Clear();
                    // Only the orthogonal neighbours that lie inside the image are used, so a
                    // corner pixel compares against two and a border pixel against three.
                    if (col > 0) surroundingPixels.Add(inputLookup[row, col - 1]);
                    if (col < width - 1) surroundingPixels.Add(inputLookup[row, col + 1]);
                    if (row > 0) surroundingPixels.Add(inputLookup[row - 1, col]);
                    if (row < height - 1) surroundingPixels.Add(inputLookup[row + 1, col]);
                    int rSum = 0;
                    int gSum = 0;
                    int bSum = 0;
                    foreach (Color surroundingPixel in surroundingPixels)
                    {
                        rSum += Math.Abs(surroundingPixel.R - r);
                        gSum += Math.Abs(surroundingPixel.G - g);
                        bSum += Math.Abs(surroundingPixel.B - b);
                    }
                    // Example: red 100 with neighbours 40, 200, 100 and 100 gives 60 + 100 + 0 + 0
                    // = 160, while four neighbours of 0 would give 400, clamped to 255. Equal
                    // neighbours give 0, so flat areas turn black.
                    if (rSum > 255) rSum = 255;
                    if (gSum > 255) gSum = 255;
                    if (bSum > 255) bSum = 255;
                    // The three-argument FromArgb yields opaque colours, so any input alpha is
                    // dropped.
                    outputLookup[row, col] = Color.FromArgb(rSum, gSum, bSum);
                }
            }
            Bitmap outputBitmap = new Bitmap(width, height);
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    outputBitmap.SetPixel(col, row, outputLookup[row, col]);
                }
            }
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo jpegEncoder = null;
            foreach (ImageCodecInfo currentEncoder in encoders)
            {
                // The last encoder whose MIME type is image/jpeg wins.
                if (currentEncoder.MimeType == "image/jpeg")
                {
                    jpegEncoder = currentEncoder;
                }
            }
            EncoderParameters parameters = new EncoderParameters();
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, 90L);
            MemoryStream outputStream = new MemoryStream();
            outputBitmap.Save(outputStream, jpegEncoder, parameters);
            outputBitmap.Dispose();
            inputBitmap.Dispose();
            // The input stream is closed only after the bitmap built from it is disposed, since
            // GDI+ may read from the stream while that bitmap exists.
            inputStream.Close();
            return outputStream.ToArray();
        }
    }
}
