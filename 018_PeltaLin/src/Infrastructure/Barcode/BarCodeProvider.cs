/*
 * Turns a text value into a Code128 bar pattern and draws it as a Bitmap, optionally with the text
 * printed under the bars. Each public CreateBarCodeImage overload returns null for a null or empty
 * value; otherwise it gets the '1'/'0' pattern from Code128.Encoded_Value and hands it to one of
 * two private Generate_Image renderers. One renderer draws a line per '1' on a fractional-width
 * grid. The other snaps modules to whole pixels, merges runs of '1' into filled rectangles and
 * shrinks the caption font until it fits. GetEncoded_Value exposes the pattern without drawing.
 */
using System;
using System.Drawing.Text;
using System.Drawing;

namespace PeltaLin.Infrastructure.Barcode
{

    /// <summary>
    /// 条码提供者
    /// </summary>
    public class BarCodeProvider
    {
        /// <summary>
        /// Backing field for Intance; it stays null until the getter is first read.
        /// </summary>
        private static BarCodeProvider _Intance;
        /// <summary>
        /// 条码提供者单例
        /// </summary>
        public static BarCodeProvider Intance
        {
            get
            {
                // The instance is built on first access, and every later read returns that same
                // object.
                if (_Intance == null)
                {
                    _Intance = new BarCodeProvider();
                }
                return _Intance;
            }
        }
        /// <summary>
        /// 生成条形码
        /// </summary>
        /// <param name="barCode">条形码字符串</param>
        /// <param name="width">位图宽度</param>
        /// <param name="height">位图高度</param>
        /// <param name="autoSize">是否自动调整宽度，使每个条宽为一个像素</param>
        /// <param name="isValue">是否显示文字</param>
        /// <returns></returns>
        public Bitmap CreateBarCodeImage(string barCode, int width = 300, int height = 80, bool autoSize = false, bool isValue = false)
        {
            if (!string.IsNullOrEmpty(barCode))
            {
                Code128 code128 = new Code128(barCode);
                // White background and black bars are fixed here; the caption is the raw barCode
                // only when isValue is true, and an empty caption makes Generate_Image skip the
                // text.
                var bitmap = Generate_Image(code128.Encoded_Value, width, height, Color.White, Color.Black, autoSize, isValue ? barCode : "", null);
                return bitmap;
            }
            return null;
        }

        /// <summary>
        /// 生成条形码
        /// </summary>
        /// <param name="barCode">条形码字符串</param>
        /// <param name="bFont">条形码下方字符串的字体。null则使用默认字体。</param>
        /// <param name="width">位图宽度</param>
        /// <param name="height">位图高度</param>
        /// <returns></returns>
        public Bitmap CreateBarCodeImage(string barCode, Font bFont, int width = 300, int height = 80)
        {
            if (!string.IsNullOrEmpty(barCode))
            {
                Code128 code128 = new Code128(barCode);
                // autoSize is always true on this path, and the caption is always drawn, so a
                // width larger than the pattern length plus 10 is shrunk to one pixel per module.
                var bitmap = Generate_Image(code128.Encoded_Value, width, height, Color.White, Color.Black, true, barCode, bFont);
                return bitmap;
            }
            return null;
        }

        /// <summary>
        /// 产生条形码图片
        /// </summary>
        /// <param name="encodedValue">二进制条码字符串</param>
        /// <param name="width">位图宽度</param>
        /// <param name="height">位图高度</param>
        /// <param name="backColor">位图背景颜色</param>
        /// <param name="foreColor">前景颜色</param>
        /// <param name="autoSize">自动调整</param>
        /// <param name="value">字符串值</param>
        /// <param name="bFont">条形码下方字符串的字体。null则使用默认字体。</param>
        /// <returns></returns>
        Bitmap Generate_Image(string encodedValue, int width, int height, Color backColor, Color foreColor, bool autoSize, string value, Font bFont)
        {
            Bitmap bitmap = null;

            // With autoSize, a width greater than the pattern length becomes length + 10, giving
            // 1-pixel modules and a 5-pixel margin on each side; a width not greater than the
            // length is kept.
            if (autoSize && (width > encodedValue.Length))
                width = encodedValue.Length + 10;

            bitmap = new Bitmap(width, height);

            // Module width is fractional: a width of 300 and a 100-module pattern give
            // (300-10)/100 = 2.9 pixels.
            float barWidth = (width - 10) / (float)encodedValue.Length;
            float offset = 5;
            int space = 1;
            bool showValue = !string.IsNullOrEmpty(value);

            // A width of 10 or less makes barWidth zero or negative, so it falls back to 1 and the
            // bars can run past the bitmap edge.
            if (barWidth <= 0)
            {
                barWidth = 1;
            }

            using (var graphics = Graphics.FromImage(bitmap))
            using (Pen penBackground = new Pen(backColor, barWidth / space))
            using (Pen penForeground = new Pen(foreColor, barWidth / space))
            {
                graphics.Clear(backColor);
                for (int i = 0; i < encodedValue.Length; i++)
                {
                    if (encodedValue[i] == '1')
                    {
                        // Each '1' becomes a vertical line at x = i*barWidth + 5 +
                        // (int)(barWidth/2), roughly the module centre, with a pen as wide as the
                        // module; bars stop 17 pixels above the bottom when a caption is shown.
                        graphics.DrawLine(penForeground
                                        , new PointF((i * (barWidth) + offset) + (int)(barWidth * 0.5), 0)
                                        , new PointF((i * (barWidth) + offset) + (int)(barWidth * 0.5), showValue ? height - 17 : height));
                        // offset为留白 （width - 10）
                    }
                }

                if (showValue)
                {
                    using (Brush foreBrush = new SolidBrush(foreColor))
                    {
                        // With no caller font, a 12-pixel font is created here and disposed after
                        // drawing; a caller-supplied font is left for the caller to dispose.
                        var font = bFont ?? new Font("宋体", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                        graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                        // The caption starts at the left margin and sits on the bottom edge, using
                        // the font's line height.
                        graphics.DrawString(value, font, foreBrush, new PointF(offset, height - font.Height));
                        if (bFont == null)
                        {
                            font.Dispose();
                        }
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Create a one dimensional barcode image string
        /// </summary>
        /// <param name="graphics">要画到的画布</param>
        /// <param name="barCode">The string to encode</param>
        /// <param name="bFont">字符串的字体</param> 
        /// <param name="backColor">背景色</param>
        /// <param name="foreColor">前景色</param>
        /// <param name="width">图片宽度，最低宽度为编码长度*1+10</param>
        /// <param name="height">图片高度</param>
        /// <param name="stringFormat">设置到图片上的字符串对齐方式</param>
        /// <returns></returns>
        public Bitmap CreateBarCodeImage(Graphics graphics, string barCode, Font bFont, Color backColor, Color foreColor, int width = 300, int height = 80, StringFormat stringFormat = null)
        {
            if (!string.IsNullOrEmpty(barCode))
            {
                Code128 code128 = new Code128(barCode);
                // autoSize is passed as true, but the integer-module renderer always recomputes
                // the width from the pattern length.
                var bitmap = Generate_Image(graphics, code128.Encoded_Value, width, height, backColor, foreColor, true, barCode, bFont, stringFormat);
                return bitmap;
            }
            return null;
        }

        /// <summary>
        /// Create a one dimensional barcode image string
        /// </summary>
        /// <param name="graphics">参考画布，可为null</param>
        /// <param name="encodedValue">The string to encode</param>
        /// <param name="width">位图的宽度，实际宽度为计算后为准，最低宽度为编码长度*1+10</param>
        /// <param name="height">位图的高度</param>
        /// <param name="autoSize">是否需要调整到自动适应大小</param> 
        /// <param name="backColor">背景色</param>
        /// <param name="foreColor">前景色</param>
        /// <param name="value">字符串值</param>
        /// <param name="bFont">字符串的字体</param>
        /// <param name="stringFormat">设置到图片上的字符串对齐方式</param>
        /// <returns></returns>
        Bitmap Generate_Image(Graphics graphics, string encodedValue, int width, int height, Color backColor, Color foreColor, bool autoSize, string value, Font bFont, StringFormat stringFormat)
        {
            Bitmap result;
            var showValue = !string.IsNullOrEmpty(value);
            var offset = 5;
            // barWidth at least 1
            var barWidth1 = (int)((width - 2 * offset) / (float)encodedValue.Length);
            if (barWidth1 == 0)
            {
                barWidth1 = 1;
            }
            // With the example above the bitmap becomes 2*101 + 10 = 212 pixels wide, so the
            // result can be narrower than requested, or wider when each module is forced to 1
            // pixel.
            width = barWidth1 * encodedValue.Length + 2 * offset; // width 为条码实际切割的整数倍的宽度

            // 字符串区域高度
            int barHeight;
            if (graphics != null)
            {
                // The caption band height is the font Size times the reference DPI divided by
                // 25.4, plus one: Size 3 at 96 DPI gives 11 + 1 = 12 pixels. With a null bFont the
                // band is only 1 pixel high.
                barHeight = showValue ? Convert.ToInt32((bFont?.Size ?? 0f) * graphics.DpiY / 25.4) + 1 : 0;
                // This Bitmap constructor takes its resolution from the reference Graphics.
                result = new Bitmap(width, height, graphics);
            }
            else
            {
                // Without a reference Graphics, the band height is just the rounded font Size plus
                // one.
                barHeight = showValue ? Convert.ToInt32(bFont?.Size ?? 0f) + 1 : 0;
                result = new Bitmap(width, height);
            }

            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(backColor);
                // Pixel units make the rectangle coordinates below match the computed module
                // sizes.
                g.PageUnit = GraphicsUnit.Pixel;
                Font font = bFont ?? new Font("宋体", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

                int barDrawHeight = height - barHeight;
                int fillx = 0;
                int filldx = 0;
                using (Brush foreBrush = new SolidBrush(foreColor))
                {
                    // filldx marks where the current run of '1' modules starts. On a non-'1' at
                    // fillx, the run filldx..fillx-1 is filled as one rectangle, and then filldx
                    // moves past fillx. For example, "0110" fills modules 1-2 as one block
                    // 2*barWidth1 wide when the loop reaches index 3.
                    for (; fillx < encodedValue.Length; fillx++)
                    {
                        if (encodedValue[fillx] != '1')
                        { // 1 代表黑色条，fillx并加一，直到不等1,然后画图填充；2、检査上一个条是否已经被填充
                            if (filldx != fillx)
                            {
                                g.FillRectangle(foreBrush, new RectangleF(filldx * barWidth1 + offset, 0, (fillx - filldx) * barWidth1, barDrawHeight));
                                filldx = fillx;
                            }
                            filldx++;
                        }
                    }
                    // A pattern ending in '1' leaves its last run open when the loop ends, so it
                    // is filled here.
                    if (filldx != fillx)     // 画图后检验是否已经填充过，如果上次是黑色条但无白色，则本次为黑色条，需要填充。
                    {
                        g.FillRectangle(foreBrush, new RectangleF(filldx * barWidth1 + offset, 0, (fillx - filldx) * barWidth1, barDrawHeight));
                        filldx = fillx;
                    }
                }
                if (showValue)
                {
                    using (var soibrush = new SolidBrush(foreColor))
                    {
                        SizeF sz = g.MeasureString(value, font);
                        // If the caption is wider than the bitmap, the font is rebuilt in pixel
                        // units and shrunk one pixel at a time until it fits or its size reaches
                        // 1.
                        if (sz.Width > width)
                        {
                            if (font.Unit != GraphicsUnit.Pixel)
                            {
                                font = new Font(font.FontFamily, font.Size * font.SizeInPoints, FontStyle.Regular, GraphicsUnit.Pixel);
                            }
                            do
                            {
                                if (font.Size <= 1)
                                {
                                    break;
                                }
                                font = new Font(font.FontFamily, font.Size - 1, FontStyle.Regular, GraphicsUnit.Pixel);
                                sz = g.MeasureString(value, font);
                            }
                            while (sz.Width > width);
                        }
                        // The caption is drawn in the band below the bars, across the full width;
                        // a null stringFormat uses the default alignment.
                        g.DrawString(value, font, soibrush, new RectangleF(0, barDrawHeight, width, barHeight), stringFormat);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取条码的二进制值
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public string GetEncoded_Value(string barCode)
        {
            // Returns null for a null or empty value instead of calling Code128.
            if (!string.IsNullOrEmpty(barCode))
            {
                Code128 code128 = new Code128(barCode);
                return code128.Encoded_Value;
            }
            return null;
        }

    }
}
