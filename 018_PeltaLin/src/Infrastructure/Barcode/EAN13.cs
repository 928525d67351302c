/*
 * Validates a 12- or 13-digit EAN-13 value, either appending or checking its check digit, and
 * draws it as a black-and-white bitmap. GetCheckCode supplies the weighted check digit.
 * CreateImage converts the font to pixels, derives an integer module width from the requested
 * size, and shrinks the font through CalcFont so each half's digits fit under its bars. It then
 * draws the start guard, left half, middle guard, right half and end guard, moving a single x
 * cursor one module width per bar.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace PeltaLin.Infrastructure.Barcode
{
    public class EAN13
	{
		/// <summary>
		/// Sums the first 12 digits with weight 1 at even indexes and 3 at odd indexes, then
		/// returns the amount needed to reach the next multiple of ten. For "012345678901" the sums
		/// are 20 and 26, and 20 + 78 = 98 leaves remainder 8, so it returns 2. A 13th character is
		/// ignored, and a non-digit makes int.Parse throw.
		/// </summary>
		public static int GetCheckCode(string content)
		{
            if (content.Length < 12 || content.Length > 13)
                throw new ArgumentOutOfRangeException("content");

            int chs_1 = 0;
            int chs_2 = 0;
            for (int i = 0; i < 11; i += 2)
            {
                chs_1 += int.Parse(content[i].ToString());
                chs_2 += int.Parse(content[i + 1].ToString());
            }
            int chs = chs_1 + chs_2 * 3;
            // Same as chs % 10; a remainder of zero gives check digit 0 rather than 10.
            chs -= (chs / 10) * 10;
            if (chs == 0)
                return 0;
            return 10 - chs;
		}

		public static Image CreateImage(Graphics graphics, string content, Font font, Size size)
		{
			if (content.Length < 12 || content.Length > 13)
				throw new ArgumentOutOfRangeException("content", 
                    string.Format("值“{0}”的长度，不是13位，不是合法EAN-13码。", content));

			foreach (char c in content)
				if (!char.IsDigit(c))
					throw new ArgumentOutOfRangeException("content",
                        string.Format("值“{0}”存在非数字值，不是合法EAN-13码。", content));

			int chs = GetCheckCode(content);
			// A 13-digit value must already carry the correct check digit, while a 12-digit value
			// gets it appended, so from here on content always has 13 digits.
			if (content.Length == 13)
			{
				int c3 = content[12] - '0';
				if (chs != c3)
					throw new ArgumentOutOfRangeException("content",
                        string.Format("值“{0}”的验证位不合法，不是合法EAN-13码。", content));
			}
			else
			{
				content += Convert.ToString(chs);
			}

            string _content = content;
			char[] tmpData = _content.ToCharArray();

			// Later measuring and CalcFont work in pixels, so a point-sized font is rescaled by
			// the vertical DPI, or by 96 without a Graphics; 12 pt at 96 DPI becomes 16 px.
			if (font.Unit != GraphicsUnit.Pixel)
				font = new Font(font.FontFamily, font.SizeInPoints * (graphics != null ? graphics.DpiY : 96f) / 72f, FontStyle.Regular, GraphicsUnit.Pixel);
			// The width of one digit, plus one pixel, reserves room for the leading digit; without
			// a Graphics the font size stands in for both dimensions until the bitmap exists.
			SizeF TestFS = (graphics != null) ? graphics.MeasureString("9", font) : new SizeF(font.Size, font.Size);
			Size TestSize = new Size((int)TestFS.Width + 1, (int)TestFS.Height + 1);

			// An EAN-13 symbol is 95 modules wide. With 300 px requested and a 15 px digit, (300 -
			// 15) / 95 = 3 and the image is exactly 300 px, but integer division can leave it
			// narrower than requested.
			int width = (size.Width - TestSize.Width) / 95;
			if (width <= 0)
				width = 1;
			int imgWidth = width * 95 + TestSize.Width;

			Bitmap bmp;
			if (graphics != null)
				bmp = new Bitmap(imgWidth, size.Height, graphics);
			else
				bmp = new Bitmap(imgWidth, size.Height);

			Rectangle rect = new Rectangle(0, 0, imgWidth, size.Height);

			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Pixel;
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

				// Swaps the estimate for a real measurement now that a Graphics exists; the module
				// width chosen earlier is not recomputed.
				if (graphics == null)
				{
					TestFS = g.MeasureString("9", font);
					TestSize = new Size((int)TestFS.Width + 1, (int)TestFS.Height + 1);
				}

				// Digits 2 to 7 go under the left half, and digits 8 to 13, including the check
				// digit, go under the right half.
				string str1 = _content.Substring(1, 6);
				string str2 = _content.Substring(7, 6);

				// Six digits of seven modules each means the text must fit in 42 module widths; if
				// CalcFont shrank the font, the digit size is measured again.
				int str1w = width * 6 * 7;
				if (CalcFont(g, ref font, str1, str1w))
				{
					TestFS = g.MeasureString("9", font);
					TestSize = new Size((int)TestFS.Width + 1, (int)TestFS.Height + 1);
				}

				// Because imgWidth was built from the first measurement, this offset is zero
				// unless the font shrank, in which case the freed space is split on both sides.
				int startX = (rect.Width - TestSize.Width - width * 95) / 2;
				if (startX < 0)
					startX = 0;
				int x = rect.X + startX;
                g.DrawString(tmpData[0].ToString(),
                    font, new SolidBrush(Color.Black),
                    x,
                    rect.Y + rect.Height - TestSize.Height);
				x += TestSize.Width;

				//绘制首尾线
				int len_0 = TestSize.Height;
				int len_1 = len_0 * 2 / 3;
				g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;

				//绘制第一部分图形
				bool[] result = new bool[6];

				// The first digit is not drawn as bars; it decides which of two encoding sets each
				// of the six left digits uses, and true selects the first set.
				switch (tmpData[0])
				{
					case '0':
						result[0] = true;
						result[1] = true;
						result[2] = true;
						result[3] = true;
						result[4] = true;
						result[5] = true;
						break;
					case '1':
						result[0] = true;
						result[1] = true;
						result[2] = false;
						result[3] = true;
						result[4] = false;
						result[5] = false;
						break;
					case '2':
						result[0] = true;
						result[1] = true;
						result[2] = false;
						result[3] = false;
						result[4] = true;
						result[5] = false;
						break;
					case '3':
						result[0] = true;
						result[1] = true;
						result[2] = false;
						result[3] = false;
						result[4] = false;
						result[5] = true;
						break;
					case '4':
						result[0] = true;
						result[1] = false;
						result[2] = true;
						result[3] = true;
						result[4] = false;
						result[5] = false;
						break;
					case '5':
						result[0] = true;
						result[1] = false;
						result[2] = false;
						result[3] = true;
						result[4] = true;
						result[5] = false;
						break;
					case '6':
						result[0] = true;
						result[1] = false;
						result[2] = false;
						result[3] = false;
						result[4] = true;
						result[5] = true;
						break;
					case '7':
						result[0] = true;
						result[1] = false;
						result[2] = true;
						result[3] = false;
						result[4] = true;
						result[5] = false;
						break;
					case '8':
						result[0] = true;
						result[1] = false;
						result[2] = true;
						result[3] = false;
						result[4] = false;
						result[5] = true;
						break;
					case '9':
						result[0] = true;
						result[1] = false;
						result[2] = false;
						result[3] = true;
						result[4] = false;
						result[5] = true;
						break;
				}

				string tmpcontent = "";
				for (int i = 0; i < 6; i++)
				{
					if (result[i])
					{
						switch (tmpData[i + 1])
						{
							case '0':
								tmpcontent += "0001101";
								break;
							case '1':
								tmpcontent += "0011001";
								break;
							case '2':
								tmpcontent += "0010011";
								break;
							case '3':
								tmpcontent += "0111101";
								break;
							case '4':
								tmpcontent += "0100011";
								break;
							case '5':
								tmpcontent += "0110001";
								break;
							case '6':
								tmpcontent += "0101111";
								break;
							case '7':
								tmpcontent += "0111011";
								break;
							case '8':
								tmpcontent += "0110111";
								break;
							case '9':
								tmpcontent += "0001011";
								break;

						}
					}
					else
					{
						switch (tmpData[i + 1])
						{
							case '0':
								tmpcontent += "0100111";
								break;
							case '1':
								tmpcontent += "0110011";
								break;
							case '2':
								tmpcontent += "0011011";
								break;
							case '3':
								tmpcontent += "0100001";
								break;
							case '4':
								tmpcontent += "0011101";
								break;
							case '5':
								tmpcontent += "0111001";
								break;
							case '6':
								tmpcontent += "0000101";
								break;
							case '7':
								tmpcontent += "0010001";
								break;
							case '8':
								tmpcontent += "0001001";
								break;
							case '9':
								tmpcontent += "0010111";
								break;

						}
					}
				}
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                // Left-half digits are centred in the text strip directly beneath the 42 modules
                // they describe.
                g.DrawString(str1, font, Brushes.Black, new RectangleF(x, rect.Y + rect.Height - len_0, width * tmpcontent.Length, len_0), format);

				// Each '1' becomes a black module and each '0' a white one, drawn as vertical
				// lines one module wide.
				foreach (char c in tmpcontent.ToCharArray())
				{
					if (c == '1')
						g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_0);
					else
						g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - len_0);
					x += width;
				}

				//绘制中间线
				g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;


				//绘制第二部分图形
				tmpcontent = "";
				// Right-half digits use one encoding set whatever the first digit is.
				for (int i = 7; i < 13; i++)
				{
					switch (tmpData[i])
					{
						case '0':
							tmpcontent += "1110010";
							break;
						case '1':
							tmpcontent += "1100110";
							break;
						case '2':
							tmpcontent += "1101100";
							break;
						case '3':
							tmpcontent += "1000010";
							break;
						case '4':
							tmpcontent += "1011100";
							break;
						case '5':
							tmpcontent += "1001110";
							break;
						case '6':
							tmpcontent += "1010000";
							break;
						case '7':
							tmpcontent += "1000100";
							break;
						case '8':
							tmpcontent += "1001000";
							break;
						case '9':
							tmpcontent += "1110100";
							break;

					}
				}
				// TestSize.Height equals len_0 here, so the right-half text sits in the same strip
				// as the left.
				g.DrawString(str2, font, new SolidBrush(Color.Black),
                    new RectangleF(x, rect.Y + rect.Height - TestSize.Height, tmpcontent.Length * width, TestSize.Height), format);

				foreach (char c in tmpcontent.ToCharArray())
				{
					if (c == '1')
						g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - TestSize.Height);
					else
						g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - TestSize.Height);
					x += width;
				}

				//绘制首尾线
				g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.White, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
				x += width;
				g.DrawLine(new Pen(Color.Black, width), x, rect.Y, x, rect.Y + rect.Height - len_1);
			}

			// The bitmap is returned undisposed and belongs to the caller.
			return bmp;
		}

		/// <summary>
		/// When value is wider than width in f, f is replaced by fonts 1 px smaller until the text
		/// fits or the size reaches 1, and true is returned even if it never fits. Otherwise it
		/// returns false and leaves f untouched. For example, 130 px text against 126 px at size 20
		/// tries 19, then 18, and so on.
		/// </summary>
		private static bool CalcFont(Graphics g, ref Font f, string value, int width)
		{
			SizeF size = g.MeasureString(value, f);
			if (size.Width > width)
			{
				while (true)
				{
					if (f.Size <= 1.0f)
						break;
					f = new Font(f.FontFamily, f.Size - 1.0f, FontStyle.Regular, GraphicsUnit.Pixel);
					size = g.MeasureString(value, f);
					if (size.Width <= width)
						break;
				}

				return true;
			}
			return false;
		}

	}

}
