using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Rule for icon-font sources (a glyph class name or an XML character reference such as
    /// "&amp;#xE73D;"): shows the glyph as text in the icon font.
    /// </summary>
    public class IconFontRenderRule : IconRenderRule
    {
        /// <summary>
        /// The application resource the skins define the icon font under (XAML reads it as a
        /// DynamicResource of the same key).
        /// </summary>
        public const string IconFontFamilyResourceKey = "IconfontFontFamilyResource";

        private static readonly FontFamily DefaultIconFontFamily = new FontFamily("iconfont");

        private static readonly IconFontCollection IconFonts = new IconFontCollection();

        /// <summary>
        /// The icon font: the application's IconfontFontFamilyResource when it defines one,
        /// otherwise the installed font named iconfont.
        /// </summary>
        public static FontFamily IconFontFamily
        {
            get
            {
                return Application.Current?.TryFindResource(IconFontFamilyResourceKey) as FontFamily ?? DefaultIconFontFamily;
            }
        }

        protected override bool MatchCore(string source)
        {
            return source.StartsWith("&#") || IconFonts.ContainsClassName(source);
        }

        protected override FrameworkElement CreateIconRenderControlCore(string source)
        {
            return new TextBlock
            {
                FontFamily = IconFontFamily,
                Text = IconFonts.GetChar(source).ToString(),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
