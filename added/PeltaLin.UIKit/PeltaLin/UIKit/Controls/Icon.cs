using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Shows one glyph of the icon font. IconName takes a glyph name, a character reference
    /// ("&amp;#xE73D;") or the character itself; Glyph is the resolved character for the template.
    /// </summary>
    public class Icon : Control
    {
        private static readonly IconFontCollection IconFonts = new IconFontCollection();

        public static readonly DependencyProperty IconNameProperty =
            DependencyProperty.Register("IconName", typeof(string), typeof(Icon),
                new PropertyMetadata(null, (d, e) => ((Icon)d).Glyph = IconFonts.GetChar(e.NewValue as string ?? string.Empty).ToString()));

        public string IconName
        {
            get { return (string)GetValue(IconNameProperty); }
            set { SetValue(IconNameProperty, value); }
        }

        private static readonly DependencyPropertyKey GlyphPropertyKey =
            DependencyProperty.RegisterReadOnly("Glyph", typeof(string), typeof(Icon), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty GlyphProperty = GlyphPropertyKey.DependencyProperty;

        public string Glyph
        {
            get { return (string)GetValue(GlyphProperty); }
            private set { SetValue(GlyphPropertyKey, value); }
        }
    }
}
