/*
 * Defines three attached properties for a scroll viewer's bars: a thickness as a double and one
 * Style each for the vertical and horizontal bar. The accessors only forward to GetValue and
 * SetValue, with no callbacks and no inheritance. Values therefore take effect only where
 * something on the same element reads them.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class ScrollViewerOptions
    {
        //////////////////////////////////////////////////////////////////
        //////////////////  Scroll Bar Thickness  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ScrollBarThicknessProperty =
            DependencyProperty.RegisterAttached("ScrollBarThickness", typeof(double), typeof(ScrollViewerOptions), new PropertyMetadata(15d));

        /// <summary>
        ///     Returns the value of Scroll Bar Thickness
        /// </summary>
        public static double GetScrollBarThickness(System.Windows.DependencyObject obj)
        {
            // The registered default is the double 15d. The d suffix matters: an int literal would
            // not match typeof(double), and registration would throw when the class is
            // initialised.
            return (double)obj.GetValue(ScrollBarThicknessProperty);
        }

        /// <summary>
        ///     Sets the value of Scroll Bar Thickness
        /// </summary>
        public static void SetScrollBarThickness(System.Windows.DependencyObject obj, double value)
        {
            // No ValidateValueCallback is registered, so negative, zero or NaN thicknesses are
            // stored exactly as given.
            obj.SetValue(ScrollBarThicknessProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  VerticalScrollBarStyle  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty VerticalScrollBarStyleProperty =
            DependencyProperty.RegisterAttached("VerticalScrollBarStyle", typeof(Style), typeof(ScrollViewerOptions), new PropertyMetadata(null));

        public static Style GetVerticalScrollBarStyle(DependencyObject obj)
        {
            // Returns null until a style is set, which is the registered default.
            return (Style)obj.GetValue(VerticalScrollBarStyleProperty);
        }

        public static void SetVerticalScrollBarStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(VerticalScrollBarStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  HorizontalScrollBarStyle  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty HorizontalScrollBarStyleProperty =
            DependencyProperty.RegisterAttached("HorizontalScrollBarStyle", typeof(Style), typeof(ScrollViewerOptions), new PropertyMetadata(null));

        public static Style GetHorizontalScrollBarStyle(DependencyObject obj)
        {
            // Independent of the vertical style; setting one leaves the other null.
            return (Style)obj.GetValue(HorizontalScrollBarStyleProperty);
        }

        public static void SetHorizontalScrollBarStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(HorizontalScrollBarStyleProperty, value);
        }
    }
}
