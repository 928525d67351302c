/*
 * Computes EAN-13 check digits and renders an EAN-13 symbol as a bitmap with System.Drawing.
 * CreateImage validates the digits and uses GetCheckCode either to verify the thirteenth digit or
 * to append it. It then converts the font to pixels, picks an integer module width, and draws from
 * left to right: the leading digit as text, the start guard, six left digits whose code tables are
 * chosen by the leading digit, the centre guard, six right digits and the end guard, with digit
 * text under each half. CalcFont shrinks the font so each half's text fits beneath its bars.
 */
using System;
using System.Drawing;

namespace PeltaLin.Infrastructure.Barcode
{
    /// <summary>
    /// EAN-13条码生成算法，无条码图例
    /// </summary>
    public class EAN13
    {
        /// <summary>
        /// 计算校验位。根据前12位生成校验位（可参考http://zh.wikipedia.org/wiki/EAN-13条码）。
        /// </summary>
        /// <param name="content">编码内容。12位或13位数字字符串。</param>
        /// <returns>相应内容的校验位。</returns>
        /// <exception cref="ArgumentOutOfRangeException">内容长度不在12和13之间时，抛出异常。</exception>
        public static int GetCheckCode(string content)
        {
            if (content.Length < 12 || content.Length > 13)
                throw new ArgumentOutOfRangeException("content");

            // sc sums the digits at indexes 0, 2, ..., 10 and fc those at 1, 3, ..., 11. The loop
            // runs six times and never reads index 12, so a 13-digit input is checked on its first
            // twelve digits. A non-digit makes int.Parse throw FormatException.
            int sc = 0;
            int fc = 0;
            int r;
            for (int i = 0; i < 11; i+=2)
            {
                sc += int.Parse(content[i].ToString());
                fc += int.Parse(content[i + 1].ToString());
            }

            // Worked example for "400638133393": sc = 4+0+3+1+3+9 = 20, fc = 0+6+8+3+3+3 = 23, r =
            // 20 + 69 = 89, which the next line reduces to 9, so the check digit is 10 - 9 = 1.
            r = sc + fc * 3;
            // Integer division makes this r modulo 10; r cannot be negative because it is a sum of
            // single digits.
            r = r - r / 10 * 10;

            // A remainder of 0 must give 0, not 10, so it is handled separately.
            if (r == 0)
                return 0;
            else
                return 10 - r;
        }

        /// <summary>
        /// 创建指定的EAN-13码图片
        /// </summary>
        /// <param name="graphics">要绘制的Graphics对象，若为null，自定义生成标准的图形；若不为null，则考虑到设备分辨率的异同。</param>
        /// <param name="content">要生成的内容，12或13位数字字符串。若为13位，则第十三位值需要等于根据前12位计算的校验位；若为12位，则不作要求。</param>
        /// <param name="font">EAN-13码底部的显示字符所使用的字体。</param>
        /// <param name="size">用于生成EAN-13码图片的大小。</param>
        /// <returns>返回EAN-13码的BitmapImage。</returns>
        /// <exception cref="ArgumentOutOfRangeException">当传入的<output>content</output>全为数字，但长度不为13时，抛出异常。</exception>
        /// <remarks>参考：http://www.morovia.com/education/symbology/ean-13.asp</remarks>
        public static Image CreateImage(Graphics graphics, string content, Font font, Size size)
        {
            if (content.Length < 12 || content.Length > 13)
                throw new ArgumentOutOfRangeException("content",string.Format("值“{0}”的长度，不是13位，不是合法EAN-13码。",content));
            foreach (char item in content)
            {
                if(!char.IsDigit(item))
                    throw new ArgumentOutOfRangeException("content", string.Format("值“{0}”存在非数字值，不是合法EAN-13码。", content));
            }
            int code = GetCheckCode(content);
            // A 13-digit input must already carry the matching check digit, while a 12-digit input
            // gets it appended, so from here on content has 13 digits.
            if (content.Length == 13)
            {
                char val = content[12];
                // Subtracting 48, the character code of '0', turns the digit character into its
                // value, e.g. '7' becomes 7.
                int ival = val - 48;
                if (code != ival)
                    throw new ArgumentOutOfRangeException("content", string.Format("值“{0}”的验证位不合法，不是合法EAN-13码。", content));
            }
            else
                content += code;

            string str = content;
            char[] cs = str.ToCharArray();
            // Fonts are converted to pixel units because all later layout is in pixels.
            // Millimetres convert at 25.4 mm per inch, so 3 mm at 96 dpi is about 11.3 px; other
            // units convert through points at 72 per inch, so 12 pt at 96 dpi is 16 px. Without a
            // Graphics, 96 dpi is assumed.
            if (font.Unit == GraphicsUnit.Millimeter)
            { font = new Font(font.FontFamily, font.Size / 25.4f * (graphics != null ? graphics.DpiX : 96f), font.Style, GraphicsUnit.Pixel); }
            else if (font.Unit != GraphicsUnit.Pixel)
            {
                font = new Font(font.FontFamily, font.SizeInPoints * (graphics != null ? graphics.DpiY : 96f) / 72f, font.Style, GraphicsUnit.Pixel);
            }
            // The size of "9" stands for one digit and reserves a left margin for the leading
            // digit. Without a Graphics, the font size is used as a rough square until it is
            // remeasured on the bitmap.
            SizeF textSize = graphics != null ? graphics.MeasureString("9", font) : new SizeF(font.Size, font.Size);
            // Adding 1 after truncation rounds the measured size up to whole pixels.
            Size fatalSize = new Size((int)textSize.Width + 1, (int)textSize.Height + 1);
            // An EAN-13 symbol is 95 modules wide: 3 start guard, 42 left digits, 5 centre guard,
            // 42 right digits and 3 end guard. E.g. width 300 with an 11 px margin gives
            // (300-11)/95 = 3 px per module and an image 3*95+11 = 296 px wide. The floor of 1
            // lets very narrow requests produce a wider image than asked for.
            int pixel = (size.Width - fatalSize.Width) / 95;
            if (pixel <= 0) pixel = 1;
            int width = pixel * 95 + fatalSize.Width;
            Bitmap img;
            // Passing the Graphics gives the bitmap that device's resolution.
            if (graphics != null)
                img = new Bitmap(width, size.Height, graphics);
            else
                img = new Bitmap(width, size.Height);
            Rectangle rect = new Rectangle(0, 0, width, size.Height);
            using (var g = Graphics.FromImage(img))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Pixel;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                if (graphics == null)
                {
                    textSize = g.MeasureString("9", font);
                    fatalSize = new Size((int)textSize.Width + 1, (int)textSize.Height + 1);
                }
                // str1 and str2 are the digit texts shown under the left and right halves, at
                // indexes 1–6 and 7–12; the leading digit at index 0 is drawn separately.
                string str1 = str.Substring(1, 6);
                string str2 = str.Substring(7, 6);
                // Six digits of seven modules each give the width available for each half's text.
                int tw = pixel * 6 * 7;
                // When the font had to shrink, the digit metrics are remeasured so the margin and
                // text heights follow the new font.
                if (CalcFont(g, ref font, str1, tw))
                {
                    textSize = g.MeasureString("9", font);
                    fatalSize = new Size((int)textSize.Width + 1, (int)textSize.Height + 1);
                }
                // Centres the symbol. The image width came from the first measurement, so a
                // smaller remeasured margin gives a positive offset, and a negative offset is
                // clamped to 0.
                int xoff = (rect.Width - fatalSize.Width - pixel * 95) / 2;
                if (xoff < 0) xoff = 0;
                int x = rect.X + xoff;
                // The leading digit sits in the left margin at the bottom, outside the bars.
                g.DrawString(cs[0].ToString(), font, new SolidBrush(Color.Black), x, rect.Y + rect.Height - fatalSize.Height);
                x += fatalSize.Width;
                // yt is the text height reserved under the data bars. Guard bars stop only two
                // thirds of it above the bottom, so guards extend lower than data bars.
                int yt = fatalSize.Height;
                int y2 = yt * 2 / 3;
                // Start guard: black, white, black, one module each, with x advancing by pixel
                // after each line.
                g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                // bs holds the parity of the six left digits, chosen by the leading digit: true
                // selects the first code table below and false the second. This is how the leading
                // digit is encoded without bars of its own; e.g. '4' gives true, false, true,
                // true, false, false, and '0' uses the first table throughout.
                bool[] bs = new bool[6];
                switch (cs[0])
                {
                    case '0':
                        bs[0] = true;
                        bs[1] = true;
                        bs[2] = true;
                        bs[3] = true;
                        bs[4] = true;
                        bs[5] = true;
                        break;
                    case '1':
                        bs[0] = true;
                        bs[1] = true;
                        bs[2] = false;
                        bs[3] = true;
                        bs[4] = false;
                        bs[5] = false;
                        break;
                    case '2':
                        bs[0] = true;
                        bs[1] = true;
                        bs[2] = false;
                        bs[3] = false;
                        bs[4] = true;
                        bs[5] = false;
                        break;
                    case '3':
                        bs[0] = true;
                        bs[1] = true;
                        bs[2] = false;
                        bs[3] = false;
                        bs[4] = false;
                        bs[5] = true;
                        break;
                    case '4':
                        bs[0] = true;
                        bs[1] = false;
                        bs[2] = true;
                        bs[3] = true;
                        bs[4] = false;
                        bs[5] = false;
                        break;
                    case '5':
                        bs[0] = true;
                        bs[1] = false;
                        bs[2] = false;
                        bs[3] = true;
                        bs[4] = true;
                        bs[5] = false;
                        break;
                    case '6':
                        bs[0] = true;
                        bs[1] = false;
                        bs[2] = false;
                        bs[3] = false;
                        bs[4] = true;
                        bs[5] = true;
                        break;
                    case '7':
                        bs[0] = true;
                        bs[1] = false;
                        bs[2] = true;
                        bs[3] = false;
                        bs[4] = true;
                        bs[5] = false;
                        break;
                    case '8':
                        bs[0] = true;
                        bs[1] = false;
                        bs[2] = true;
                        bs[3] = false;
                        bs[4] = false;
                        bs[5] = true;
                        break;
                    case '9':
                        bs[0] = true;
                        bs[1] = false;
                        bs[2] = false;
                        bs[3] = true;
                        bs[4] = false;
                        bs[5] = true;
                        break;
                }
                // str3 collects seven-character module patterns, '1' for a black module and '0'
                // for white, giving 42 characters for the six left digits.
                string str3 = "";
                for (int i = 0; i < 6; i++)
                {
                    bool a = bs[i];
                    if (a)
                    {
                        switch (cs[i + 1])
                        {
                            case '0':
                                str3 += "0001101";
                                break;
                            case '1':
                                str3 += "0011001";
                                break;
                            case '2':
                                str3 += "0010011";
                                break;
                            case '3':
                                str3 += "0111101";
                                break;
                            case '4':
                                str3 += "0100011";
                                break;
                            case '5':
                                str3 += "0110001";
                                break;
                            case '6':
                                str3 += "0101111";
                                break;
                            case '7':
                                str3 += "0111011";
                                break;
                            case '8':
                                str3 += "0110111";
                                break;
                            case '9':
                                str3 += "0001011";
                                break;
                        }
                    }
                    else
                    {
                        switch (cs[i + 1])
                        {
                            case '0':
                                str3 += "0100111";
                                break;
                            case '1':
                                str3 += "0110011";
                                break;
                            case '2':
                                str3 += "0011011";
                                break;
                            case '3':
                                str3 += "0100001";
                                break;
                            case '4':
                                str3 += "0011101";
                                break;
                            case '5':
                                str3 += "0111001";
                                break;
                            case '6':
                                str3 += "0000101";
                                break;
                            case '7':
                                str3 += "0010001";
                                break;
                            case '8':
                                str3 += "0001001";
                                break;
                            case '9':
                                str3 += "0010111";
                                break;
                        }
                    }
                }
                var sformat = new StringFormat();
                sformat.Alignment = StringAlignment.Center;
                sformat.LineAlignment = StringAlignment.Center;
                // The left digit text is centred in a box as wide as the left data bars and yt
                // high at the bottom edge.
                g.DrawString(str1, font, Brushes.Black, new RectangleF(x,rect.Y + rect.Height - yt, pixel * str3.Length, yt), sformat);
                char[] cc = str3.ToCharArray();
                // Each pattern character becomes one vertical line drawn with a pen of width
                // pixel, white lines included, after which x advances one module.
                for (int i = 0; i < cc.Length; i++)
                {
                    if (cc[i] == '1')
                    {
                        g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - yt);
                    }
                    else
                    {
                        g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - yt);
                    }
                    x += pixel;
                }

                // Centre guard: white, black, white, black, white, drawn to the longer guard
                // length.
                g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                str3 = "";
                // The right digits, including the check digit at index 12, all use one code table
                // with no parity choice.
                for (int i = 7; i < 13; i++)
                {
                    switch (cs[i])
                    {
                        case '0':
                            str3 += "1110010";
                            break;
                        case '1':
                            str3 += "1100110";
                            break;
                        case '2':
                            str3 += "1101100";
                            break;
                        case '3':
                            str3 += "1000010";
                            break;
                        case '4':
                            str3 += "1011100";
                            break;
                        case '5':
                            str3 += "1001110";
                            break;
                        case '6':
                            str3 += "1010000";
                            break;
                        case '7':
                            str3 += "1000100";
                            break;
                        case '8':
                            str3 += "1001000";
                            break;
                        case '9':
                            str3 += "1110100";
                            break;
                    }
                }
                g.DrawString(str2, font, new SolidBrush(Color.Black), new RectangleF(x, rect.Y + rect.Height - fatalSize.Height, str3.Length * pixel, fatalSize.Height), sformat);
                cc = str3.ToCharArray();
                for (int i = 0; i < cc.Length; i++)
                {
                    if (cc[i] == '1')
                    {
                        g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - fatalSize.Height);
                    }
                    else
                    {
                        g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - fatalSize.Height);
                    }
                    x += pixel;
                }
                // End guard: black, white, black, completing the 95 modules counted when the
                // module width was chosen.
                g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.White, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
                x += pixel;
                g.DrawLine(new Pen(Color.Black, pixel), x, rect.Y, x, rect.Y + rect.Height - y2);
            }

            // The caller receives the Bitmap and is responsible for disposing it.
            return img;
        }

        /// <summary>
        /// Shrinks f by one pixel at a time until value measures no wider than width or the size
        /// reaches 1. It returns true whenever the text was too wide at first, even if the 1 px
        /// limit stopped it before the text fit, so the caller remeasures. E.g. a 20 px font
        /// measuring 150 px against 126 px steps down through 19, 18 and so on until it fits. The
        /// replacement font is always in pixels, matching the conversion done in CreateImage.
        /// </summary>
        private static bool CalcFont(Graphics g,ref Font f,string value, int width)
        {
            var s = g.MeasureString(value, f);
            if (s.Width > width)
            {
                do
                {
                    if (f.Size <= 1)
                    {
                        break;
                    }
                    f = new Font(f.FontFamily, f.Size - 1, f.Style, GraphicsUnit.Pixel);
                    s = g.MeasureString(value, f);
                } while (s.Width > width);
                return true;
            }
            return false;
        }
    }
}
