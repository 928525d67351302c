/*
 * Draws a WinForms Label onto a supplied Graphics: its text first, then its image over it, each
 * placed inside the given rectangle by the label's ContentAlignment values. DrawControl accepts
 * only Label instances and returns false for anything else, so a caller holding several drawables
 * can offer the same control to each in turn until one claims it. The two alignment helpers turn
 * ContentAlignment into the horizontal and vertical StringAlignment pair that StringFormat needs.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace PosTouch
{
    class LabelDrawable : IControlDrawable
    {
        /// <summary>
        /// Returns true only when the control is a Label and has been drawn; any other control is
        /// left untouched so the next drawable can try it.
        /// </summary>
        public bool DrawControl(Graphics g, Control control, Rectangle clientArea)
        {
            var label = control as Label;
            if (label != null)
            {
                DrawLabelText(g, label, clientArea);
                DrawLabelImage(g, label, clientArea);
                return true;
            }

            return false;
        }

        private void DrawLabelText(Graphics g, Label label, Rectangle clientArea)
        {
            var text = label.GetText();
            if (!string.IsNullOrEmpty(text))
            {
                using (var foreBrush = new SolidBrush(label.ForeColor))
                {
                    var textSize = g.MeasureString(text, label.Font);
                    // Adds one pixel before truncating, so a measured 52.4 x 15.7 becomes 53 x 16
                    // and the text never measures smaller than it draws.
                    var realSize = new Size((int)(textSize.Width + 1), (int)(textSize.Height + 1));
                    var minimumSize = label.MinimumSize;
                    if (realSize.Width < minimumSize.Width)
                        realSize.Width = minimumSize.Width;
                    if (realSize.Height < minimumSize.Height)
                        realSize.Height = minimumSize.Height;
                    // Only the size grows, never the position, so a rectangle smaller than the
                    // text (or the MinimumSize) is widened to the right and downward. Rectangle is
                    // a value type, so this enlargement does not reach the caller or
                    // DrawLabelImage.
                    if (clientArea.Width <= realSize.Width)
                        clientArea.Width = realSize.Width;
                    if (clientArea.Height <= realSize.Height)
                        clientArea.Height = realSize.Height;

                    using (var sf = new StringFormat())
                    {
                        // NoWrap keeps the text on one line, so the enlarged rectangle above stays
                        // enough to hold it.
                        sf.FormatFlags = StringFormatFlags.NoWrap;
                        sf.Alignment = GetStringAlignment(label.TextAlign);
                        sf.LineAlignment = GetStringLineAlignment(label.TextAlign);

                        g.DrawString(text, label.Font, foreBrush, clientArea, sf);
                    }
                }
            }
        }

        /// <summary>
        /// ContentAlignment gives each of its nine positions its own bit, so masking with the three
        /// centre values picks the column. For example, MiddleRight misses the first mask, hits the
        /// second and yields Far, while any left position falls through to Near.
        /// </summary>
        private StringAlignment GetStringAlignment(ContentAlignment alignment)
        {
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
            {
                return StringAlignment.Center;
            }
            else if ((alignment & (ContentAlignment.BottomRight | ContentAlignment.MiddleRight | ContentAlignment.TopRight)) != 0)
            {
                return StringAlignment.Far;
            }
            else
            {
                return StringAlignment.Near;
            }
        }

        /// <summary>
        /// Same masking as GetStringAlignment but by row: Middle* gives Center, Bottom* gives Far
        /// and Top* falls through to Near.
        /// </summary>
        private StringAlignment GetStringLineAlignment(ContentAlignment alignment)
        {
            if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
            {
                return StringAlignment.Center;
            }
            else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
            {
                return StringAlignment.Far;
            }
            else
            {
                return StringAlignment.Near;
            }
        }

        private void DrawLabelImage(Graphics g, Label label, Rectangle clientRect)
        {
            if (label.Image != null)
            {
                float imageLeft, imageTop;

                float imageWidth = label.Image.Width;
                float imageHeight = label.Image.Height;

                // Vertical placement by row. For example, with Top 10, Bottom 50 and an image 20
                // high, Middle gives (10 + 50 - 20) / 2 = 20, Bottom gives 30 and Top gives 10.
                if ((label.ImageAlign & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                {
                    imageTop = (clientRect.Top + clientRect.Bottom - imageHeight) / 2;
                }
                else if ((label.ImageAlign & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                {
                    imageTop = clientRect.Bottom - imageHeight;
                }
                else
                {
                    imageTop = clientRect.Top;
                }

                if ((label.ImageAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                {
                    imageLeft = (clientRect.Left + clientRect.Right - imageWidth) / 2;
                }
                else if ((label.ImageAlign & (ContentAlignment.BottomRight | ContentAlignment.MiddleRight | ContentAlignment.TopRight)) != 0)
                {
                    imageLeft = clientRect.Right - imageWidth;
                }
                else
                {
                    imageLeft = clientRect.Left;
                }

                float measureLeft = 0;
                float measureTop = 0;

                // An image running past the right or bottom edge is cropped by shrinking the drawn
                // size, not scaled.
                if (imageLeft + imageWidth > clientRect.Right)
                    imageWidth = clientRect.Right - imageLeft;
                if (imageTop + imageHeight > clientRect.Bottom)
                    imageHeight = clientRect.Bottom - imageTop;
                // A negative position is clipped at the Graphics origin by skipping that many
                // source pixels. For example, left -8 with width 30 becomes source offset 8, width
                // 22, left 0.
                if (imageLeft < 0)
                {
                    measureLeft = -imageLeft;
                    imageWidth += imageLeft ;
                    imageLeft = 0;
                }
                if (imageTop < 0)
                {
                    measureTop = -imageTop;
                    imageHeight += imageTop ;
                    imageTop = 0;
                }

                // Source and destination rectangles have the same size and are measured in pixels,
                // so the image is drawn 1:1, with only the cropped part omitted.
                g.DrawImage(label.Image, new RectangleF(imageLeft, imageTop, imageWidth, imageHeight), new RectangleF(measureLeft, measureTop, imageWidth, imageHeight), GraphicsUnit.Pixel);
            }
        }
    }
}
