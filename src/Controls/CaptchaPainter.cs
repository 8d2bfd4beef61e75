/*
 * Renders a number as a small captcha image through one shared instance. Paint fills a hatched
 * background, draws the number as four digits, and lays a translucent ellipse of random size and
 * position over it. It then encodes the bitmap in the requested format and returns the bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace OpenPhotoAlbum.Controls
{
	/// <summary>
	/// CaptchaPainter
	/// </summary>
	public class CaptchaPainter
	{
		private readonly Brush _bgBrush = new HatchBrush(HatchStyle.SmallConfetti, Color.Silver, Color.White);
		private readonly Brush _numberBrush = new HatchBrush(HatchStyle.SmallConfetti, Color.White, Color.DarkGray);
		private readonly Brush _noiseBrush = new SolidBrush(Color.FromArgb(32, Color.Black));
		private readonly Random _rn = new Random();

		private const int WIDTH = 85;
		private const int HEIGHT = 35;
		private const string FONT_FAMILY_NAME = "Verdana";
		private const int FONT_SIZE = 20;

		/// <summary>
		/// The single instance is created in the static constructor, and the private constructor
		/// blocks other instances.
		/// </summary>
		private static readonly CaptchaPainter instance;

		static CaptchaPainter()
		{
			instance = new CaptchaPainter();
		}

		public static CaptchaPainter Instance
		{
			get
			{
				return instance;
			}
		}

		private CaptchaPainter()
		{
		}

		public byte[] Paint(int number, System.Drawing.Imaging.ImageFormat format)
		{
			Bitmap bm = new Bitmap(WIDTH, HEIGHT);
			Graphics g = Graphics.FromImage(bm);

			g.FillRectangle(_bgBrush, 0, 0, WIDTH, HEIGHT);

			using (Font font = new Font(FONT_FAMILY_NAME, FONT_SIZE, FontStyle.Bold))
			{
				// "D4" pads the number to four digits, so 7 is drawn as 0007.
				g.DrawString(number.ToString("D4", CultureInfo.InvariantCulture), font, _numberBrush, 0.0f, 0.0f);
			}

			int x, y, width, height;
			// Random is not thread-safe and this painter is shared by every request.
			lock (_rn)
			{
				// Next excludes its upper bound, so x runs from -42 to 41 and the width from 42 to
				// 84. The ellipse can therefore start off-canvas and only partly cover the digits.
				x = _rn.Next(-42, 42);
				y = _rn.Next(-17, 17);
				width = _rn.Next(42, WIDTH);
				height = _rn.Next(17, HEIGHT);
			}

			g.FillEllipse(_noiseBrush, x, y, width, height);

			MemoryStream stream = new MemoryStream();

			bm.Save(stream, format);
			byte[] data = stream.ToArray();
			stream.Close();

			g.Dispose();
			bm.Dispose();

			return data;
		}

	}
}
