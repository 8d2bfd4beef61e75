using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// This class provides methods to post a photo onto a pinboard with a border and a shadow. 
    /// </summary>
    public class PostPadProcessor
    {
        /// <summary>
        /// The border adds 4 px on every side, so a 100x80 photo gets a 108x88 white frame. The
        /// shadow is the same size, shifted 3 px right and down.
        /// </summary>
        private const int BORDER_THICKNESS = 4;
        private const int SHADOW_OFFSET = 3;

        static readonly PostPadProcessor _instance = new PostPadProcessor();

        // The following Brush objects are for reuse purpose.
        private SolidBrush _borderBrush;
        /// <summary>
        /// Created on the first draw and kept for the life of the singleton, shared by every call.
        /// </summary>
        private SolidBrush _shadowBrush;

        /// <summary>
        /// We implement PostPadProcessor as a singleton. 
        /// </summary>
        private PostPadProcessor()
        {
        }

        /// <summary>
        /// Gets the only instance of the singleton. 
        /// </summary>
        public static PostPadProcessor Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Posts a photo onto a pinboard with a border and a shadow. 
        /// </summary>
        /// <param name="canvas">
        /// A Bitmap object which represents the pinboard. 
        /// </param>
        /// <param name="target">
        /// A Bitmap object which represents the photo. 
        /// </param>
        /// <param name="offsetX">
        /// The horizontal offset. 
        /// </param>
        /// <param name="offsetY">
        /// The vertical offset. 
        /// </param>
        /// <param name="angle">
        /// The rotating angle. 
        /// </param>
        /// <returns>
        /// A Bitmap object representing the new pin pad. 
        /// </returns>
        public Bitmap PostOnCanvas(Bitmap canvas, Bitmap target, int offsetX, int offsetY, float angle)
        {
            // The result has the canvas's size, and the canvas itself is never drawn on. Parts of
            // the photo that fall outside the edges are clipped.
            Bitmap result = new Bitmap(canvas.Width, canvas.Height);

            // Initializes the graphics object. 
            Graphics gr = Graphics.FromImage(result);
            gr.SmoothingMode = SmoothingMode.HighQuality;
            gr.CompositingQuality = CompositingQuality.HighQuality;

            // Copies the background.
            gr.DrawImage(canvas, 0, 0, canvas.Width, canvas.Height);

            // Moves the photo. 
            gr.TranslateTransform(offsetX, offsetY);

            // Rotates and posts the photo onto the pinpad. 
            if (angle > 0)
            {
                // With y pointing down, a positive angle turns the photo clockwise about its
                // top-left corner. That corner stays at (offsetX, offsetY).
                gr.RotateTransform(angle);

                DrawPhotoBorder(gr, target.Width, target.Height);
                gr.DrawImage(target, 0, 0, target.Width, target.Height);

                // Undone before the final translate so the translate acts in unrotated space.
                gr.RotateTransform(-angle);
            }
            else if (angle == 0)
            {
                DrawPhotoBorder(gr, target.Width, target.Height);
                gr.DrawImage(target, 0, 0, target.Width, target.Height);
            }
            else
            {
                // Moves the photo so that the rotation will keep all of the 
                // photo visible. 
                float verticalShift = (float)(target.Width * Math.Sin(Math.Abs(angle) * Math.PI / 180.0));
                // A counterclockwise turn lifts the top-right corner by width * sin|angle|.
                // Shifting down by that amount keeps the corner at offsetY. Example: width 200 at
                // -30 degrees gives a 100 px shift.
                gr.TranslateTransform(0, verticalShift);
                
                // Ratates the photo and post it on the pinboard.
                gr.RotateTransform(angle);

                DrawPhotoBorder(gr, target.Width, target.Height);
                gr.DrawImage(target, 0, 0, target.Width, target.Height);

                gr.RotateTransform(-angle);
                // Undone in reverse order of application.
                gr.TranslateTransform(0, -verticalShift);
            }

            // Moves the photo back. 
            gr.TranslateTransform(-offsetX, -offsetY);

            // The caller owns the returned bitmap.
            gr.Dispose();

            return result;
        }

        /// <summary>
        /// Draws a rectangular border and a shadow around the coordinate origin
        /// point. 
        /// </summary>
        /// <param name="gr">
        /// A Graphics object for drawing. 
        /// </param>
        /// <param name="photoWidth">
        /// The image width. 
        /// </param>
        /// <param name="photoHeight">
        /// The image height. 
        /// </param>
        private void DrawPhotoBorder(Graphics gr, int photoWidth, int photoHeight)
        {
            // Alpha 172 of 255 makes the shadow partly transparent.
            if (_shadowBrush == null)
            {
                _shadowBrush = new SolidBrush(Color.FromArgb(172, Color.Black));
            }
            if (_borderBrush == null)
            {
                _borderBrush = new SolidBrush(Color.FromArgb(255, Color.White));
            }

            // Draws the shadow. 
            gr.TranslateTransform(-BORDER_THICKNESS, -BORDER_THICKNESS);
            // After both translates, the shadow starts at (-1, -1) relative to the photo. It
            // therefore shows only as a 3 px band beyond the border's right and bottom edges.
            gr.TranslateTransform(SHADOW_OFFSET, SHADOW_OFFSET);
            gr.FillRectangle(_shadowBrush, 0, 0, photoWidth + 2 * BORDER_THICKNESS, photoHeight + 2 * BORDER_THICKNESS);
            gr.TranslateTransform(- SHADOW_OFFSET, -SHADOW_OFFSET);

            // Draws the border. 
            gr.FillRectangle(_borderBrush, 0, 0, photoWidth + 2 * BORDER_THICKNESS, photoHeight + 2 * BORDER_THICKNESS);

            // The net translation is -4 + 3 - 3 + 4 = 0, so the origin is back at the photo's
            // top-left. The caller draws the photo at (0, 0) inside the border.
            gr.TranslateTransform(BORDER_THICKNESS, BORDER_THICKNESS);
        }
    }
}
