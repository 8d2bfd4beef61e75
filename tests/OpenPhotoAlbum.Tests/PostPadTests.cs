/*
 * Checks that a photo posted through the pin board page changes the board image only where it
 * lands. Board fetches the board image through PhotoPipe with an empty photo id and decodes it.
 * The test samples two pixels, then posts a 300x200 JPEG as the postPad control's event.
 * Afterwards the first spot must have changed, with a blue channel within 20 of SteelBlue's, and
 * the far corner must be identical.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>The pin board, posted through its page; the site runs on a copy of the web root.</summary>
    [Collection("site")]
    public class PostPadTests
    {
        /// <summary>
        /// Asserts the JPEG content type before decoding. The caller disposes the bitmap.
        /// </summary>
        private static Bitmap Board(Browser browser)
        {
            browser.Get("/PhotoPipe.ashx?t=p&p=" + Guid.Empty);
            Assert.Equal("image/jpeg", browser.ContentType);
            return new Bitmap(new MemoryStream(browser.Body));
        }

        [Fact]
        public void PostedPhotoIsDrawnOnTheBoardAtItsPlace()
        {
            Browser browser = new Browser();
            Color spot, corner;
            using (Bitmap before = Board(browser))
            {
                spot = before.GetPixel(150, 90);
                corner = before.GetPixel(840, 340);
            }
            browser.Get("/PostPad.aspx");
            // The event argument holds the command name and three numbers in the form the control
            // reads. The file goes in the "postPad$file" field.
            browser.PostBack(new Dictionary<string, string>(), "postPad", "UploadPostedPhoto|100|50|0",
                "postPad$file", "photo.jpg", RulesTests.Jpeg(300, 200));
            using (Bitmap after = Board(browser))
            {
                Assert.NotEqual(spot.ToArgb(), after.GetPixel(150, 90).ToArgb());
                Assert.InRange(Math.Abs(after.GetPixel(150, 90).B - Color.SteelBlue.B), 0, 20);
                Assert.Equal(corner.ToArgb(), after.GetPixel(840, 340).ToArgb());
            }
        }
    }
}
