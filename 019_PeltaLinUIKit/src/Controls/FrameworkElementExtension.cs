/*
 * Attached CornerRadius rounds an element by clipping it. A positive value hands a task to
 * ExecuteOneTimeTaskOnControlLoaded that sets Clip to a rounded rectangle the size of RenderSize;
 * zero or less clears Clip.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 控件扩展,使用方法:控件名.属性名
    /// </summary>
    public static class FrameworkElementExtension
    {
        /// <summary>
        /// CornerRadius Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(double), typeof(FrameworkElementExtension),
                new PropertyMetadata((double)0.0, CornerRadiusPropertyChangedCallback));

        /// <summary>
        /// 获取Attached Dependency Property
        /// </summary>
        public static double GetCornerRadius(FrameworkElement obj)
        {
            return (double)obj.GetValue(CornerRadiusProperty);
        }

        /// <summary>
        /// 设置Attached Dependency Property值
        /// </summary>
        public static void SetCornerRadius(FrameworkElement obj, double value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }

        private static void CornerRadiusPropertyChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var target = d as FrameworkElement;
            if (target != null)
            {
                double cornerRadius = (double)e.NewValue;
                if (cornerRadius > 0.0)
                {
                    // The size is read when the task runs; for example a 200 by 100 element with
                    // radius 8 gets Rect(0, 0, 200, 100) clipped with radii 8 and 8.
                    target.ExecuteOneTimeTaskOnControlLoaded(() =>
                    {
                        target.Clip = new RectangleGeometry(
                            new Rect(0, 0, target.RenderSize.Width, target.RenderSize.Height),
                            cornerRadius, cornerRadius);
                    });
                }
                else
                {
                    // This clears any Clip on the element, including one set by other code.
                    target.Clip = null;
                }
            }
        }
    }
}
