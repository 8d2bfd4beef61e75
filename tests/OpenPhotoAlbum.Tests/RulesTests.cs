/*
 * Checks business rules in process, with no site or database: time-ago wording, the captcha number
 * round trip, escaping in the confirm script, photo resizing and icon cropping, and effect lookup.
 * Jpeg builds a solid-colour JPEG of any size in memory. SharedTests also uses it as photo
 * content.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.Controls.PhotoProcessors;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>Rules that need neither the database nor the site.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Returns encoded bytes rather than a Bitmap, so the managers get the same kind of input
        /// they take for stored photos.
        /// </summary>
        internal static byte[] Jpeg(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.SteelBlue);
                }
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The formats are paired plural then singular, from years down to minutes. Minutes has
        /// only a plural, and the last string has no placeholder.
        /// </summary>
        private static readonly TimePointDescriber Describer = new TimePointDescriber(
            "{0} years", "{0} year", "{0} months", "{0} month", "{0} weeks", "{0} week",
            "{0} days", "{0} day", "{0} hours", "{0} hour", "{0} minutes", "just now");

        /// <summary>
        /// 4 minutes is still "just now" while 5 already gives minutes. The larger cases are exact
        /// multiples of one unit, e.g. 14 days gives "2 weeks" and 730 days gives "2 years".
        /// </summary>
        [Theory]
        [InlineData(4, "just now")]
        [InlineData(5, "5 minutes")]
        [InlineData(60, "1 hour")]
        [InlineData(120, "2 hours")]
        [InlineData(24 * 60, "1 day")]
        [InlineData(7 * 24 * 60, "1 week")]
        [InlineData(14 * 24 * 60, "2 weeks")]
        [InlineData(30 * 24 * 60, "1 month")]
        [InlineData(365 * 24 * 60, "1 year")]
        [InlineData(730 * 24 * 60, "2 years")]
        public void TimePointDescriberPicksTheUnit(int minutesAgo, string expected)
        {
            // A fixed "now" keeps the result independent of the clock the tests run on.
            DateTime now = new DateTime(2020, 6, 1, 12, 0, 0);
            Assert.Equal(expected, Describer.Describe(now.AddMinutes(-minutesAgo), now));
        }

        [Fact]
        public void TimePointDescriberRefusesAFutureTime()
        {
            DateTime now = new DateTime(2020, 6, 1, 12, 0, 0);
            // Even one second in the future is rejected with InvalidTimePointException.
            Assert.Throws<InvalidTimePointException>(() => Describer.Describe(now.AddSeconds(1), now));
        }

        [Fact]
        public void CaptchaNumberSurvivesEncryption()
        {
            CaptchaDataServices captcha = CaptchaDataServices.Instance;
            int number = captcha.GenerateRandomNumber();
            Assert.InRange(number, 1, 9999);
            Assert.Equal(number, captcha.Decrypt(captcha.Encrypt(number)));
            // A Base64 value that Encrypt did not produce must throw CryptographicException rather
            // than yield a number.
            Assert.Throws<CryptographicException>(() => captcha.Decrypt(Convert.ToBase64String(new byte[8])));
        }

        [Fact]
        public void ConfirmScriptKeepsAQuoteInsideTheString()
        {
            Assert.Equal("javascript:return confirm('it\\u0027s');", StringUtility.GetConfirmJs("it's"));
        }

        [Fact]
        public void ResizePhotoKeepsTheAspectRatioWithinBothLimits()
        {
            // For 1000x2000 with limits 640x480, the height ratio 480/2000 = 0.24 is smaller than
            // the width ratio 640/1000 = 0.64. Both sides are scaled by 0.24, giving 240x480.
            using (Image image = PhotoManager.Instance.ResizePhoto(Jpeg(1000, 2000), 640, 480))
            {
                Assert.Equal(240, image.Width);
                Assert.Equal(480, image.Height);
            }
        }

        [Fact]
        public void UserIconIsASquare()
        {
            // A non-square 300x200 input still yields ICON_SIDE_LENGTH on both sides. The returned
            // bytes are decoded again to read the size.
            using (var stream = new MemoryStream(PhotoManager.Instance.ProcessUserIcon(Jpeg(300, 200))))
            using (Image icon = Image.FromStream(stream))
            {
                Assert.Equal(PhotoManager.ICON_SIDE_LENGTH, icon.Width);
                Assert.Equal(PhotoManager.ICON_SIDE_LENGTH, icon.Height);
            }
        }

        [Fact]
        public void ProcessorFactoryRefusesAnUnknownEffect()
        {
            // "ni" is a known effect key. An unknown key such as "nothing" throws
            // NotImplementedException instead of returning null.
            Assert.NotNull(ProcessorFactory.CreateProcessor("ni"));
            Assert.Throws<NotImplementedException>(() => ProcessorFactory.CreateProcessor("nothing"));
        }
    }
}
