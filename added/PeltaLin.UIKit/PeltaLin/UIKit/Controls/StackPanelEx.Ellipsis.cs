using System.Linq;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Whether the panel cuts off items: true after an arrange in which a visible child does not fit in the panel
    /// along its orientation (the caller then shows a "more" part bound to <see cref="HasEllipsisItemProperty"/>).
    /// </summary>
    public partial class StackPanelEx
    {
        private static readonly DependencyPropertyKey HasEllipsisItemPropertyKey = DependencyProperty.RegisterReadOnly(
            "HasEllipsisItem", typeof(bool), typeof(StackPanelEx), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty HasEllipsisItemProperty = HasEllipsisItemPropertyKey.DependencyProperty;

        public bool HasEllipsisItem
        {
            get { return (bool)GetValue(HasEllipsisItemProperty); }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var result = base.ArrangeOverride(arrangeSize);
            var horizontal = Orientation == System.Windows.Controls.Orientation.Horizontal;
            var available = horizontal ? arrangeSize.Width : arrangeSize.Height;
            double used = 0;
            foreach (var child in InternalChildren.OfType<UIElement>().Where(o => o.Visibility != Visibility.Collapsed))
            {
                used += horizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
            }
            SetValue(HasEllipsisItemPropertyKey, used > available + 0.5);
            return result;
        }
    }
}
