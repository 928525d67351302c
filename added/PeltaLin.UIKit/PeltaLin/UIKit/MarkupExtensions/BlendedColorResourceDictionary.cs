using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.MarkupExtensions
{
    /// <summary>
    /// Holds the brushes made by BlendedColorBrushExtension, one per combination of source keys,
    /// so every use of the same combination shares one frozen brush.
    /// </summary>
    public class BlendedColorResourceDictionary : ResourceDictionary
    {
        public static BlendedColorResourceDictionary Instance { get; } = new BlendedColorResourceDictionary();

        /// <summary>
        /// Returns the brush already held for these keys, else stores and returns brush.
        /// </summary>
        public SolidColorBrush AddSolidColorBrush(SolidColorBrush brush, params string[] sourceKeys)
        {
            var key = string.Join("|", sourceKeys);
            if (Contains(key) && this[key] is SolidColorBrush existing)
            {
                return existing;
            }
            if (brush.CanFreeze)
            {
                brush.Freeze();
            }
            this[key] = brush;
            return brush;
        }
    }
}
