/*
 * Gives a tree view two attached settings: a Style meant for its scroll viewer, null by default,
 * and an item width double that defaults to NaN.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows;

    public class TreeViewOptions : ControlOptions
    {
        public static readonly DependencyProperty ScrollViewerStyleProperty = DependencyProperty.RegisterAttached("ScrollViewerStyle", typeof(Style), typeof(TreeViewOptions), new PropertyMetadata(null));
        /// <summary>
        /// Returns null on any element where no scroll viewer style was set.
        /// </summary>
        public static Style GetScrollViewerStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(ScrollViewerStyleProperty);
        }
        public static void SetScrollViewerStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(ScrollViewerStyleProperty, value);
        }

        /// <summary>
        /// NaN marks the width as unset; test it with double.IsNaN, because == comparisons with NaN
        /// are always false.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.RegisterAttached("ItemWidth", typeof(double), typeof(TreeViewOptions), new PropertyMetadata(double.NaN));
        public static double GetItemWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(ItemWidthProperty);
        }
        public static void SetItemWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ItemWidthProperty, value);
        }
    }
}
