/*
 * Attached properties for items in an ItemsControl. SequenceNumber only stores a nullable number,
 * null by default. IsIncreasingSequenceNumberEnabled attaches an
 * IncreaseItemsControlItemSequenceNumberBehavior to a FrameworkElement when set to true and
 * removes behaviors of that type when set back to false.
 */
using PeltaLin.UIKit.Behaviors;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public static class ItemsControlItemExtension 
    {    
        /// <summary>
        /// 控件中的元素的序号
        /// </summary>
        public static readonly DependencyProperty SequenceNumberProperty =
            DependencyProperty.RegisterAttached("SequenceNumber", typeof(int?), typeof(ItemsControlItemExtension),
                new PropertyMetadata(null));

        /// <summary>
        /// 获取控件中元素的序号
        /// </summary>
        public static int? GetSequenceNumber(DependencyObject obj)
        {
            // Null, the default, means no number has been stored on this element.
            return (int?)obj.GetValue(SequenceNumberProperty);
        }

        /// <summary>
        /// 设置控件中元素的序号
        /// </summary>
        public static void SetSequenceNumber(DependencyObject obj, int? value)
        {
            obj.SetValue(SequenceNumberProperty, value);
        }

        /// <summary>
        /// 是否启用自增序号
        /// </summary>
        public static readonly DependencyProperty IsIncreasingSequenceNumberEnabledProperty =
            DependencyProperty.RegisterAttached("IsIncreasingSequenceNumberEnabled", typeof(bool), typeof(ItemsControlItemExtension),
                new PropertyMetadata(false, IsIncreasingSequenceNumberEnabledPropertyChangedCallback));

        /// <summary>
        /// 获取是否启用自增序号
        /// </summary>
        public static bool GetIsIncreasingSequenceNumberEnabled(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsIncreasingSequenceNumberEnabledProperty);
        }

        /// <summary>
        /// 设置是否启用自增序号
        /// </summary>
        public static void SetIsIncreasingSequenceNumberEnabled(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsIncreasingSequenceNumberEnabledProperty, value);
        }

        /// <summary>
        /// Item扩展值发生改变时响应
        /// </summary>
        private static void IsIncreasingSequenceNumberEnabledPropertyChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not FrameworkElements are ignored without error.
            var frameworkElement = d as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            // The callback fires only when the value changes, so setting true twice in a row does
            // not run AddUniqueBehavior a second time.
            if ((bool)e.NewValue)
            {
                frameworkElement.AddUniqueBehavior<IncreaseItemsControlItemSequenceNumberBehavior>(new IncreaseItemsControlItemSequenceNumberBehavior());
            }
            else
            {
                // Removes every behavior of this type on the element, not just the one this
                // callback added.
                frameworkElement.RemoveBehaviorsByType<IncreaseItemsControlItemSequenceNumberBehavior>();
            }
        }
    }
}
