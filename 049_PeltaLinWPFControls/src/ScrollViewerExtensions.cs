/*
 * The attached bool AlwaysScrollToEnd keeps a ScrollViewer pinned to its bottom. Turning it on
 * scrolls to the end at once and hooks ScrollChanged, and from then on any change in content
 * height scrolls to the new end. Turning it off unhooks the handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WPFControls
{
    public class ScrollViewerExtensions
    {
        public static readonly DependencyProperty AlwaysScrollToEndProperty = DependencyProperty.RegisterAttached("AlwaysScrollToEnd", typeof(bool), typeof(ScrollViewerExtensions), new PropertyMetadata(false, AlwaysScrollToEndChanged));

        private static void AlwaysScrollToEndChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scroll = sender as ScrollViewer;
            if (scroll != null)
            {
                bool alwaysScrollToEnd = (e.NewValue != null) && (bool)e.NewValue;
                if (alwaysScrollToEnd)
                {
                    scroll.ScrollToEnd();
                    // Removing first keeps at most one handler per viewer when the property is set
                    // to true more than once.
                    scroll.ScrollChanged -= ScrollChanged;
                    scroll.ScrollChanged += ScrollChanged;
                }
                else
                {
                    scroll.ScrollChanged -= ScrollChanged;
                }
            }
        }

        public static bool GetAlwaysScrollToEnd(ScrollViewer d)
        {
            return (bool)d.GetValue(AlwaysScrollToEndProperty);
        }

        public static void SetAlwaysScrollToEnd(ScrollViewer d, bool value)
        {
            d.SetValue(AlwaysScrollToEndProperty, value);
        }

        private static void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroll = sender as ScrollViewer;
            if (scroll != null)
            {
                // Only extent height changes react, so user scrolling, which moves the offset but
                // not the extent, leaves the position alone. The offset is clamped, so passing
                // ExtentHeight lands at the bottom.
                if (e.ExtentHeightChange != 0)
                    scroll.ScrollToVerticalOffset(scroll.ExtentHeight);
            }
        }
    }
}
