using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Decides whether it can show an icon source (a path or URI) and builds the element that
    /// shows it.
    /// </summary>
    public abstract class IconRenderRule
    {
        /// <summary>
        /// True when this rule handles source; an empty source matches no rule.
        /// </summary>
        public bool Match(string source)
        {
            return !string.IsNullOrEmpty(source) && MatchCore(source);
        }

        public FrameworkElement CreateIconRenderControl(string source)
        {
            return string.IsNullOrEmpty(source) ? null : CreateIconRenderControlCore(source);
        }

        protected abstract bool MatchCore(string source);

        protected abstract FrameworkElement CreateIconRenderControlCore(string source);
    }
}
