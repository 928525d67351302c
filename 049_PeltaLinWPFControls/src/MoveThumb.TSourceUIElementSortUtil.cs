/*
 * Helper for drag sorting. It defines the attached SourcePoint that MoveThumb writes during a
 * drag, with the default Point, Empty, as its reset value. It also provides a depth-first search
 * for the first visual descendant of a given type, which MoveThumb uses to find each child's
 * thumb.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.WPFControls {
    /// <summary>
    /// UI元素工具类
    /// </summary>
    public class UIElementSortUtil : DependencyObject {
        /// <summary>
        /// 空点
        /// </summary>
        public static readonly Point Empty = new Point();
        /// <summary>
        /// 原点属性
        /// </summary>
        public static readonly DependencyProperty SourcePointProperty =
            DependencyProperty.RegisterAttached("SourcePoint", typeof(Point), typeof(UIElement), new FrameworkPropertyMetadata(Empty, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        /// <summary>
        /// 根据类型名称找到子元素，递归实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="root"></param>
        /// <returns></returns>
        public static T FindChild<T>(DependencyObject root) where T : DependencyObject {
            // Searches depth-first in child order and returns the first match, so a nested match
            // under an earlier child wins over a direct match under a later one. The root itself
            // is never tested, and a null root or no match gives null.
            if (root == null)
                return null;
            // 在目标对象中查找指定类型的子元素
            var target = default(T);

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++) {
                // 获取子元素对象
                DependencyObject unknownTypeChild = VisualTreeHelper.GetChild(root, i);
                // 判断子元素对象是否为指定类型
                var child = unknownTypeChild as T;
                if (child == null) {
                    // 如果不是指定类型，则递归到下一层子元素中继续查找指定类型的子元素
                    target = FindChild<T>(unknownTypeChild);
                    // 如果在子元素的子元素中找到指定类型，则终止循环，同时返回已经找到的对象
                    if (target != null)
                        break;
                }
                else {
                    // 如果子元素对象为指定类型，则终止循环，返回该子元素对象
                    target = child;
                    break;
                }
            }
            return target;
        }

        /// <summary>
        /// 设置源点
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetSourcePoint(DependencyObject element, Point value) {
            // SourcePoint is registered with AffectsParentArrange, so each write during a drag
            // makes the element's parent arrange again.
            element.SetValue(SourcePointProperty, value);
        }
        /// <summary>
        /// 获取原点
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Point GetSourcePoint(DependencyObject element) {
            return (Point)element.GetValue(SourcePointProperty);
        }
    }
}
