/*
 * Renders one row for a donate item: a title clipped to at most two lines, plus two buttons on the
 * right. It raises an event when either button is clicked. Draw and OnMouseClick both build their
 * button rectangles from GetIgnoreButtonArea and GetUsedButtonArea, so the painted buttons and the
 * hit areas stay in line. The nested StringCache splits the title using the Graphics passed to
 * Draw, and reuses its last split while the font, title and width are unchanged. The V* members
 * only store values for the virtual-control interface.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{
    public class DonateControl : UserControl, IVritualControl, IDrawSelfControl
    {
        const int CT_Height = 52;
        /// <summary>
        /// Colours are fixed at type load by GetColor, which blends each channel toward white. For
        /// 0xFF8000 at 0.07 this gives R 255, G 255-127*0.07≈246 and B 255-255*0.07≈237, a pale
        /// orange.
        /// </summary>
        static readonly Color CT_TextBackColor = GetColor(0xFF8000, 0.07);
        static readonly Color CT_TextForeColor = GetColor(0x000000, 0.86);

        const int CT_BtnUsedWidth = 52;

        static readonly Color CT_BtnUsedForeColor = Color.White;
        static readonly Color CT_BtnUsedBackColor = GetColor(0xFF8000, 1.00);

        const int CT_BtnIgnoreWidth = 48;
        const int CT_BtnHeight = 32;

        static readonly Color CT_BtnIgnoreForeColor = GetColor(0x000000, 0.66);
        static readonly Color CT_BtnIgnoreBackColor = Color.White;
        static readonly Color CT_BtnIgnoreBorderColor = GetColor(0x000000, 0.2);

        const int CT_TextHeight = 36;

        /// <summary>
        /// These objects are the keys into the inherited Events list, so each event needs no
        /// backing delegate field.
        /// </summary>
        static readonly object EventUsedButtonClick = new object();
        static readonly object EventIgnoreButtonClick = new object();

        public DonateControl()
        {
            BackColor = CT_TextBackColor;
            // The font size is in pixels, so string measurements match the integer pixel layout
            // constants.
            Font = new Font("宋体", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            titleCache = new StringCache();
            cacheExpiredHandlerRef = new WeakReference(null);
        }

        public PeltaLin.Domain.Objects.V_DonateItem Item { get; set; }

        /// <summary>
        /// Returns 255-(255-c)*alpha, a mix of the channel with white. An alpha of 1 or more
        /// returns the channel unchanged. The clamp matters when alpha is below 0: c=0 with alpha
        /// -0.5 gives 382, which becomes 255.
        /// </summary>
        private static int CalcColorValue(int colorValue, double alpha)
        {
            if (alpha >= 1.0)
                return colorValue;

            int v = (int)(255 - (255 - colorValue) * alpha);
            if (v > 255)
                v = 255;
            else if (v < 0)
                v = 0;

            return v;
        }

        private static Color GetColor(int rgb, double alpha)
        {
            // The value is read as 0xRRGGBB, and shifting and masking pull out each 8-bit channel.
            int r = CalcColorValue((rgb >> 16 & 0xFF), alpha);
            int g = CalcColorValue((rgb >> 8 & 0xFF), alpha);
            int b = CalcColorValue((rgb & 0xFF), alpha);

            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// The button is centred vertically and set 8 px in from the right edge. For a 300x52 area,
        /// top = (52-32)/2 = 10 and left = 300-48-8 = 244.
        /// </summary>
        private Rectangle GetIgnoreButtonArea(Rectangle clientArea)
        {
            int top = clientArea.Top + ( clientArea.Height - CT_BtnHeight) / 2;
            var rect = new Rectangle(clientArea.Right - CT_BtnIgnoreWidth - 8, top, CT_BtnIgnoreWidth, CT_BtnHeight);
            return rect;
        }

        /// <summary>
        /// The button sits 5 px left of the ignore button, with the same top and height. With the
        /// ignore button at left 244, this gives 244-5-52 = 187.
        /// </summary>
        private Rectangle GetUsedButtonArea(Rectangle ignoreButtonArea)
        {
            var rect = new Rectangle(ignoreButtonArea.Left - 5 - CT_BtnUsedWidth, ignoreButtonArea.Top, CT_BtnUsedWidth, CT_BtnHeight);
            return rect;
        }

        public void Draw(Graphics g, Rectangle clientArea)
        {
            var ignoreButtonArea = GetIgnoreButtonArea(clientArea);
            var usedButtonArea = GetUsedButtonArea(ignoreButtonArea);

            // //////文字///////

            int top = clientArea.Top + (clientArea.Height - CT_TextHeight)/2;
            // The text runs from 12 px in to 8 px short of the used button. With the used button
            // at 187 the width is 187-8-12 = 167, and the top is (52-36)/2 = 8.
            var srect = new RectangleF(clientArea.Left + 12, top, usedButtonArea.Left - 8 - 12, CT_TextHeight);
            var font = Font;
            var text = Item?.Title;
            if (!string.IsNullOrEmpty(text))
            {
                string L1, L2;
                // A null L2 means the whole title fits on one line.
                titleCache.CheckLines(g, font, text, srect.Width, out L1, out L2);

                var tsf = new StringFormat(StringFormatFlags.NoWrap);
                tsf.Alignment = StringAlignment.Near;
                tsf.LineAlignment = StringAlignment.Center;

                using (var tb = new SolidBrush(CT_TextForeColor))
                {
                    // One line is centred vertically in the full band with tsf. Two lines split
                    // the band into top and bottom halves and use the default StringFormat.
                    if (L2 == null)
                        g.DrawString(L1, font, tb, srect, tsf);
                    else
                    {
                        float height = srect.Height / 2;
                        g.DrawString(L1, font, tb, new RectangleF(srect.Left, srect.Top, srect.Width, height));
                        g.DrawString(L2, font, tb, new RectangleF(srect.Left, srect.Top + height, srect.Width, height));
                    }
                }
            }
            // //////使用///////

            using (var bb = new SolidBrush(CT_BtnUsedBackColor))
            {
                g.FillRectangle(bb, usedButtonArea);
            }

            // This format is shared by both button labels, which are centred on both axes.
            var sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            using (var tb = new SolidBrush(CT_BtnUsedForeColor))
            {
                g.DrawString("使用", font, tb, usedButtonArea, sf);
            }

            // //////忽略///////

            using (var bb = new SolidBrush(CT_BtnIgnoreBackColor))
            {
                // The fill comes before the border so the outline is not painted over.
                g.FillRectangle(bb, ignoreButtonArea);
            }

            using (var bb = new SolidBrush(CT_BtnIgnoreBorderColor))
            using (var pen = new Pen(bb, 1f))
            {
                g.DrawRectangle(pen, ignoreButtonArea);
            }

            using (var tb = new SolidBrush(CT_BtnIgnoreForeColor))
            {
                g.DrawString("忽略", font, tb, ignoreButtonArea, sf);
            }

            // //////分隔线///////

            using (var bb = new SolidBrush(Color.FromArgb(210, 210, 210)))
            using (var pen = new Pen(bb, 1f))
            {
                // A 1 px grey separator runs along the last pixel row inside the area.
                g.DrawLine(pen, clientArea.Left, clientArea.Bottom - 1, clientArea.Right, clientArea.Bottom - 1);
            }
        }

        /// <summary>
        /// The comparisons are strict, so a point on the border is a miss. For example, x equal to
        /// area.Left is outside.
        /// </summary>
        private static bool ContainsInArea(int x, int y, Rectangle area)
        {
            return x > area.Left && x < area.Right && y > area.Top && y < area.Bottom;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // The layout is rebuilt at origin 0,0 because mouse coordinates are relative to the
            // control.
            var clientArea = new Rectangle(0, 0, this.GetWidth(), this.GetHeight());
            var ignoreButtonArea = GetIgnoreButtonArea(clientArea);

            // The ignore button is tested first, and the used button only when that test misses.
            // The 5 px gap between them means a click never matches both.
            if (ContainsInArea(e.X, e.Y, ignoreButtonArea))
            {
                // The handler may be null when nobody has subscribed, so it is checked before the
                // call.
                var handler = (EventHandler) Events[EventIgnoreButtonClick];
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            else
            {
                var usedButtonArea = GetUsedButtonArea(ignoreButtonArea);
                if (ContainsInArea(e.X, e.Y, usedButtonArea))
                {
                    var handler = (EventHandler) Events[EventUsedButtonClick];
                    if (handler != null)
                        handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handlers are added to and removed from the inherited Events list under the static key.
        /// </summary>
        public event EventHandler UsedButtonClick
        {
            add { Events.AddHandler(EventUsedButtonClick, value); }
            remove { Events.RemoveHandler(EventUsedButtonClick, value); }
        }

        public event EventHandler IgnoreButtonClick
        {
            add { Events.AddHandler(EventIgnoreButtonClick, value); }
            remove { Events.RemoveHandler(EventIgnoreButtonClick, value); }
        }

        #region 虚控件的相关实现
        public int VWidth
        {
            get { return vSize.Width; }
            set { vSize.Width = value; }
        }

        public int VHeight
        {
            get { return vSize.Height; }
            set { vSize.Height = value; }
        }

        public Point VLocation { get; set; }

        Size vSize;
        public Size VSize
        {
            get { return vSize; }
            set { vSize = value; }
        }

        public string VText { get; set; }

        public bool VVisible { get; set; }

        public ToolTip VToolTip { get; private set; }
        public string VToolTipTitle { get; private set; }

        public Action CacheExpiredHandler
        {
            // The handler is also held in cacheExpiredHandler, so it stays alive while it is set.
            get { return cacheExpiredHandlerRef.Target as Action; }
            set { cacheExpiredHandler = value; cacheExpiredHandlerRef.Target = value; }
        }

        public void SetVToolTip(ToolTip toolTip, string title)
        {
            VToolTip = toolTip;
            VToolTipTitle = title;
        }
        #endregion


        StringCache titleCache;
        WeakReference cacheExpiredHandlerRef;
        Action cacheExpiredHandler;

        /// <summary>
        /// Keeps the last title split, keyed by font, source text and width. A call with the same
        /// three values returns the stored lines without measuring.
        /// </summary>
        private class StringCache
        {
            string source;
            Font font;
            float width;
            string line1, line2;

            public void CheckLines(Graphics g, Font font, string source, float width, out string line1, out string line2)
            {
                // The Font is compared with ==, so a new Font instance with equal settings still
                // forces a re-split. The Graphics is not part of the key.
                if (this.font == font && this.source == source && this.width == width)
                {
                    line1 = this.line1;
                    line2 = this.line2;
                }
                else
                {
                    SplitString(g, source, font, width, out line1, out line2);

                    this.source = source;
                    this.font = font;
                    this.width = width;

                    this.line1 = line1;
                    this.line2 = line2;
                }
            }

            /// <summary>
            /// Moves end so that source[start..end], plus the suffix if one is given, is as long as
            /// fits within width. It grows one character at a time while the text is narrower, or
            /// shrinks while it is not.
            /// </summary>
            private static void CheckStringSuitable(Graphics g, Font font, string source, int start, ref int end, string suffix, float width)
            {
                if (suffix != null)
                {
                    var subStr = source.Substring(start);
                    var subWidth = g.MeasureString(subStr, font).Width;

                    if (subWidth <= width)
                    {
                        // With a suffix, if the rest of the text fits without the suffix, the
                        // search starts from the full length.
                        end = source.Length;
                    }
                }

                string str = source.Substring(start, end - start);
                if(suffix != null)
                    str += suffix;

                float newWidth = g.MeasureString(str, font).Width;
                if (newWidth < width)
                {
                    // The loop stops at the first length that is too wide and keeps the one before
                    // it.
                    for (int i = end + 1; i <= source.Length; i++)
                    {
                        str = source.Substring(start, i - start);
                        if(suffix != null)
                            str += suffix;

                        newWidth = g.MeasureString(str, font).Width;
                        if (newWidth > width)
                        {
                            end = i - 1;
                            break;
                        }
                    }
                }
                else
                {
                    // The loop stops at the first shorter length that is narrower than width. It
                    // never goes down to an empty line.
                    for (int i = end - 1; i > start; i--)
                    {
                        str = source.Substring(start, i - start);
                        if(suffix != null)
                            str += suffix;

                        newWidth = g.MeasureString(str, font).Width;
                        if (newWidth < width)
                        {
                            end = i;
                            break;
                        }
                    }
                }
            }

            private static void SplitString(Graphics g, string text, Font font, float width, out string line1, out string line2)
            {
                // If the whole title fits, there is a single line and line2 stays null.
                float textWidth = g.MeasureString(text, font).Width;
                if (textWidth <= width)
                {
                    line1 = text;
                    line2 = null;
                }
                else
                {
                    //计算一个汉字的宽度
                    float pinYinWidth = g.MeasureString("0", font).Width;
                    float chineseWidth = g.MeasureString("国", font).Width;

                    float subWidth = 0;
                    int end = 0;

                    //1、获取第一行文字
                    for (int i = 0; i < text.Length; i++)
                    {
                        char c = text[i];
                        float charWidth = c > 128 ? chineseWidth : pinYinWidth;

                        // This finds the first index whose estimated width would reach the limit.
                        // With width 167 and 14 px wide CJK glyphs, 11 characters take 154 and a
                        // 12th would reach 168, so end = 11.
                        if ((subWidth + charWidth >= width))
                        {
                            end = i;
                            break;
                        }

                        subWidth += charWidth;
                    }

                    // The estimate is then corrected by measuring the real substring.
                    CheckStringSuitable(g, font, text, 0, ref end, null, width);

                    line1 = text.Substring(0, end);


                    //2、获取第二行文字
                    float otherSize = pinYinWidth * 3;
                    int end2 = text.Length;
                    subWidth = 0;
                    for (int i = end; i < text.Length; i++)
                    {
                        char c = text[i];
                        float charWidth = c > 128 ? chineseWidth : pinYinWidth;

                        if ((subWidth + charWidth + otherSize > width))
                        {
                            end2 = i;
                            break;
                        }

                        subWidth += charWidth;
                    }

                    // Line two starts where line one ended and is refined with "..." included in
                    // the measurement.
                    CheckStringSuitable(g, font, text, end, ref end2, "...", width);

                    // Line two always ends in "...", even when the rest of the title fits.
                    line2 = text.Substring(end, end2 - end) + "...";
                }
            }
        }
    }
}
