/*
 * Maps a ContentAlignment to the matching TextRenderer vertical and horizontal placement flags,
 * combined with either word breaking or an end ellipsis.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Drawing
{
    /// <summary>
    /// Painting helpers shared by the Metro and virtual controls.
    /// </summary>
    public static class MetroPaint
    {
        /// <summary>
        /// TextRenderer flags for a content alignment. Wrapped text breaks at words; unwrapped text
        /// is cut with an ellipsis at its end.
        /// </summary>
        public static TextFormatFlags GetTextFormatFlags(ContentAlignment textAlign, bool wrapToLine)
        {
            // Exactly one of the two break modes is set, never both.
            var flags = wrapToLine ? TextFormatFlags.WordBreak : TextFormatFlags.EndEllipsis;
            switch (textAlign)
            {
                case ContentAlignment.TopLeft:
                    return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter:
                    return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight:
                    return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleLeft:
                    return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                case ContentAlignment.MiddleCenter:
                    return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.MiddleRight:
                    return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft:
                    return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter:
                    return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight:
                    return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                // Any other value, such as a combined or undefined alignment, gets only the break
                // flag. Since TextFormatFlags.Top and Left are zero, TextRenderer then places the
                // text at the top left.
                default:
                    return flags;
            }
        }
    }
}
