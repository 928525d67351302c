using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Lays the toast and loading presenters of a window, page or user control over its content.
    /// </summary>
    internal sealed class OverlayAdorner : Adorner
    {
        private readonly Grid _host = new Grid();

        private OverlayAdorner(UIElement adornedElement, params UIElement[] children) : base(adornedElement)
        {
            foreach (var child in children)
            {
                _host.Children.Add(child);
            }
            AddVisualChild(_host);
        }

        /// <summary>
        /// Adds the overlay to the adorner layer above content; null (nothing attached) when the
        /// content is not an element or has no adorner layer yet.
        /// </summary>
        internal static OverlayAdorner Attach(UIElement content, params UIElement[] children)
        {
            var layer = content != null ? AdornerLayer.GetAdornerLayer(content) : null;
            if (layer == null)
                return null;
            var overlay = new OverlayAdorner(content, children);
            layer.Add(overlay);
            return overlay;
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _host;

        protected override Size MeasureOverride(Size constraint)
        {
            _host.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _host.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
