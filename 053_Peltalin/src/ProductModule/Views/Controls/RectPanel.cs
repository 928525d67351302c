/*
 * Places each child at the rectangle set in its attached Rect property, and children may overlap.
 * A child with no Rect, or with one equal to the default (0,0,0,0), fills the whole panel. Measure
 * gives each child its rectangle's size and reports the largest desired width and height, ignoring
 * the rectangles' offsets.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class RectPanel : Panel
    {
        public static readonly DependencyProperty RectProperty
            = DependencyProperty.RegisterAttached("Rect", typeof(Rect), typeof(RectPanel),
                                                 new PropertyMetadata(default(Rect)));

        public static Rect GetRect(DependencyObject obj)
        {
            return (Rect)obj.GetValue(RectProperty);
        }
        public static void SetRect(DependencyObject obj, Rect value)
        {
            obj.SetValue(RectProperty, value);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double maxHeight = 0;
            double maxWidth = 0;
            foreach (UIElement child in this.InternalChildren)
            {
                Rect childRect = GetRect(child);
                // A child explicitly set to a zero Rect cannot be told apart from an unset one, so
                // it also falls back to the full space.
                if (childRect == default(Rect))
                {
                    childRect = new Rect(constraint);
                }
                child.Measure(childRect.Size);
                maxHeight = System.Math.Max(child.DesiredSize.Height, maxHeight);
                maxWidth = System.Math.Max(child.DesiredSize.Width, maxWidth);
            }
            return new Size(maxWidth, maxHeight);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            foreach (UIElement child in this.InternalChildren)
            {
                Rect childRect = GetRect(child);
                if (childRect == default(Rect))
                {
                    childRect = new Rect(arrangeBounds);
                }
                child.Arrange(childRect);
            }
            // Returns the full arrange bounds whatever rectangles the children use.
            return arrangeBounds;
        }
    }
}
