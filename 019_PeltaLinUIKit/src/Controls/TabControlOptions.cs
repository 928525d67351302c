/*
 * Defines attached properties for the tab strip of a tab control: its width, height, visibility,
 * background, border brush, padding, border thickness and the spacing between tabs. Each one is a
 * DependencyProperty field plus a static Get and Set pair over GetValue and SetValue. There are no
 * change or validation callbacks, so values are stored as given and affect layout only where a
 * template binds to them on the same element.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Contains only static members; values live on the DependencyObject passed to each accessor.
    /// </summary>
    public class TabControlOptions
    {
        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR WIDTH  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarWidthProperty =
            DependencyProperty.RegisterAttached("TabBarWidth", typeof(double), typeof(TabControlOptions), new PropertyMetadata(double.NaN));

        public static double GetTabBarWidth(DependencyObject obj)
        {
            // Defaults to double.NaN rather than 0. NaN is the value FrameworkElement.Width treats
            // as Auto, so a binding to a Width leaves that element sized to its content until a
            // number is set. Test it with double.IsNaN, because NaN == NaN is false.
            return (double)obj.GetValue(TabBarWidthProperty);
        }

        public static void SetTabBarWidth(DependencyObject obj, double value)
        {
            // Storing NaN explicitly is allowed and reads the same as the default. It still counts
            // as a local value until ClearValue is called.
            obj.SetValue(TabBarWidthProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR HEIGHT  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarHeightProperty =
            DependencyProperty.RegisterAttached("TabBarHeight", typeof(double), typeof(TabControlOptions), new PropertyMetadata(double.NaN));

        public static double GetTabBarHeight(DependencyObject obj)
        {
            // Uses the same NaN default as the width. For example, an unset element reads NaN and
            // an explicit 40 reads 40, with nothing in between that clamps or checks the value.
            return (double)obj.GetValue(TabBarHeightProperty);
        }

        public static void SetTabBarHeight(DependencyObject obj, double value)
        {
            obj.SetValue(TabBarHeightProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR VISIBILITY  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarVisibilityProperty =
            DependencyProperty.RegisterAttached("TabBarVisibility", typeof(Visibility), typeof(TabControlOptions), new PropertyMetadata(Visibility.Visible));

        public static Visibility GetTabBarVisibility(DependencyObject obj)
        {
            // Defaults to Visibility.Visible, so reads return Visible unless Collapsed or Hidden
            // was set.
            return (Visibility)obj.GetValue(TabBarVisibilityProperty);
        }

        public static void SetTabBarVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(TabBarVisibilityProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR BACKGROUND  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarBackgroundProperty =
            DependencyProperty.RegisterAttached("TabBarBackground", typeof(Brush), typeof(TabControlOptions), new PropertyMetadata(null));

        public static Brush GetTabBarBackground(DependencyObject obj)
        {
            // Both brush properties default to null, which is not the same as Transparent. If one
            // is bound to a Border or Panel Background, null leaves that area out of hit testing,
            // while a Transparent brush keeps it hit-testable.
            return (Brush)obj.GetValue(TabBarBackgroundProperty);
        }

        public static void SetTabBarBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(TabBarBackgroundProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR BORDER BRUSH  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarBorderBrushProperty =
            DependencyProperty.RegisterAttached("TabBarBorderBrush", typeof(Brush), typeof(TabControlOptions), new PropertyMetadata(null));

        public static Brush GetTabBarBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(TabBarBorderBrushProperty);
        }

        public static void SetTabBarBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(TabBarBorderBrushProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR PADDING  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarPaddingProperty =
            DependencyProperty.RegisterAttached("TabBarPadding", typeof(Thickness), typeof(TabControlOptions), new PropertyMetadata(new Thickness()));

        public static Thickness GetTabBarPadding(DependencyObject obj)
        {
            // The default new Thickness() is zero on all four sides.
            return (Thickness)obj.GetValue(TabBarPaddingProperty);
        }

        public static void SetTabBarPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(TabBarPaddingProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  TAB BAR BORDER THICKNESS  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabBarBorderThicknessProperty =
            DependencyProperty.RegisterAttached("TabBarBorderThickness", typeof(Thickness), typeof(TabControlOptions), new PropertyMetadata(new Thickness()));

        public static Thickness GetTabBarBorderThickness(DependencyObject obj)
        {
            // Shares the zero Thickness default with the padding; a uniform border of 1 would be
            // new Thickness(1).
            return (Thickness)obj.GetValue(TabBarBorderThicknessProperty);
        }

        public static void SetTabBarBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(TabBarBorderThicknessProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  Tab Spacing  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty TabSpacingProperty =
            DependencyProperty.RegisterAttached("TabSpacing", typeof(double), typeof(TabControlOptions), new PropertyMetadata(0d));

        /// <summary>
        ///     Returns the value of Tab Spacing
        /// </summary>
        public static double GetTabSpacing(DependencyObject obj)
        {
            // Defaults to 0d. The double literal keeps the default matching typeof(double); a
            // plain 0 is an int and would make registration throw.
            return (double)obj.GetValue(TabSpacingProperty);
        }

        /// <summary>
        ///     Sets the value of Tab Spacing
        /// </summary>
        public static void SetTabSpacing(DependencyObject obj, double value)
        {
            // Negative spacing is accepted, since nothing validates the value.
            obj.SetValue(TabSpacingProperty, value);
        }
    }
}
