using System.Drawing;

namespace FenreLor.Controls
{
    /// <summary>
    /// Fonts of PosTouch's Windows Forms views: IconFont is the icon font whose glyphs the title
    /// buttons show (close, maximise, minimise, as private-use characters). Held in no part; written
    /// from its callers.
    /// </summary>
    public static class MetroFonts
    {
        public const string IconFontFamilyName = "iconfont";

        /// <summary>
        /// The icon font at size pixels.
        /// </summary>
        public static Font IconFont(float size)
        {
            return new Font(IconFontFamilyName, size, FontStyle.Regular, GraphicsUnit.Pixel);
        }
    }
}
