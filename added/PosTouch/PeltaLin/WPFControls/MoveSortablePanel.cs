using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// The items panel of a list whose items can be put in another order (SpeedProductView in its
    /// sort mode): laid out like a WrapPanel; an item pressed and released over another item moves
    /// to that item's place in the list's source (when the source is a list that can be changed).
    /// </summary>
    public class MoveSortablePanel : WrapPanel
    {
        private UIElement pressed;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            pressed = ChildAt(e.GetPosition(this));
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            var target = ChildAt(e.GetPosition(this));
            var from = pressed == null ? -1 : Children.IndexOf(pressed);
            var to = target == null ? -1 : Children.IndexOf(target);
            pressed = null;
            var owner = ItemsControl.GetItemsOwner(this);
            var source = owner?.ItemsSource as IList;
            if (from < 0 || to < 0 || from == to || source == null || source.IsReadOnly || source.IsFixedSize
                || from >= source.Count || to >= source.Count)
            {
                return;
            }
            var item = source[from];
            source.RemoveAt(from);
            source.Insert(to, item);
            e.Handled = true;
        }

        private UIElement ChildAt(Point point)
        {
            var hit = InputHitTest(point) as DependencyObject;
            while (hit != null && !(hit is UIElement && VisualTreeHelper.GetParent(hit) == this))
            {
                hit = VisualTreeHelper.GetParent(hit);
            }
            return hit as UIElement;
        }
    }
}
