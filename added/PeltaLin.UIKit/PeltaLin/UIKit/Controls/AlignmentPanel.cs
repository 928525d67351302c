using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Panel that lays every child over the whole panel, each placed by its own
    /// HorizontalAlignment, VerticalAlignment and Margin (like a one-cell Grid).
    /// </summary>
    public class AlignmentPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            var width = 0.0;
            var height = 0.0;
            foreach (UIElement child in InternalChildren)
            {
                if (child == null) continue;
                child.Measure(availableSize);
                width = Math.Max(width, child.DesiredSize.Width);
                height = Math.Max(height, child.DesiredSize.Height);
            }
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child?.Arrange(new Rect(finalSize));
            }
            return finalSize;
        }
    }
}
