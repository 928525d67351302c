/*
 * A scrollable panel that draws an optional icon and a single line of its own text on top of what
 * the base class paints. MetroBorder is a static helper for this and other controls. One method
 * turns a ContentAlignment and an ellipsis choice into TextRenderer flags. The other paints border
 * sides as solid strips.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Panel of PosTouch's Windows Forms screens (frmMain's content and right panels, the views' areas):
    /// a scrollable panel that also draws its Icon in IconRectangle and its Text.
    /// </summary>
    public class MetroPanel : MetroScrollablePanel
    {
        public bool AutoEllipsis { get; set; }

        public Image Icon { get; set; }

        public Rectangle IconRectangle { get; set; }

        /// <summary>
        /// MiddleLeft has no case of its own in ToTextFormat, so it reaches the default branch,
        /// which gives VerticalCenter | Left.
        /// </summary>
        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paints first so that the icon and text land on top of it; painting them
            // first would let the base cover them.
            base.OnPaint(e);
            if (Icon != null)
            {
                // An empty IconRectangle draws the icon at its natural size in the top-left
                // corner, so a 32x32 image fills (0,0,32,32). Any other rectangle scales the image
                // to fit it.
                e.Graphics.DrawImage(Icon, IconRectangle.IsEmpty ? new Rectangle(Point.Empty, Icon.Size) : IconRectangle);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                // The text is laid out over the whole client area, whatever IconRectangle is, and
                // is skipped when Text is null or empty.
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, MetroBorder.ToTextFormat(TextAlign, AutoEllipsis));
            }
        }
    }

    internal static class MetroBorder
    {
        /// <summary>
        /// Draws each side of the border as a line of its Padding width.
        /// </summary>
        public static void Draw(Graphics graphics, Rectangle bounds, Padding border, Color color)
        {
            // The brush is disposed when the using block ends, so one brush serves all four sides.
            using (var brush = new SolidBrush(color))
            {
                // Top and bottom strips span the full width and the side strips the full height,
                // so the corners are filled twice in the same colour. For bounds 100x50 and
                // Padding(2), top is (0,0,100,2), bottom (0,48,100,2), left (0,0,2,50) and right
                // (98,0,2,50). A side of zero or less is skipped.
                if (border.Top > 0) graphics.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, border.Top);
                if (border.Bottom > 0) graphics.FillRectangle(brush, bounds.Left, bounds.Bottom - border.Bottom, bounds.Width, border.Bottom);
                if (border.Left > 0) graphics.FillRectangle(brush, bounds.Left, bounds.Top, border.Left, bounds.Height);
                if (border.Right > 0) graphics.FillRectangle(brush, bounds.Right - border.Right, bounds.Top, border.Right, bounds.Height);
            }
        }

        public static TextFormatFlags ToTextFormat(ContentAlignment alignment, bool ellipsis)
        {
            // SingleLine is always set. EndEllipsis is added only on request, so overflowing text
            // is cut off with an ellipsis instead of being clipped.
            var flags = TextFormatFlags.SingleLine | (ellipsis ? TextFormatFlags.EndEllipsis : 0);
            switch (alignment)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleCenter: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                // MiddleLeft and any value without its own case end here.
                default: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
            }
        }
    }
}
