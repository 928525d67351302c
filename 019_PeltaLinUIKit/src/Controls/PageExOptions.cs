/*
 * Declares attached properties for a page's title bar and subtitle: a style, a border thickness
 * and brush, and subtitle text. The static Get and Set methods forward to GetValue and SetValue on
 * the target. Defaults are null, a zero thickness, a transparent brush and an empty string.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class PageExOptions : ControlOptions
    {
        /// <summary>
        /// Despite its name, this property holds a Style and not a height value; it defaults to
        /// null.
        /// </summary>
        public static readonly DependencyProperty TitleBarHeightStyleProperty = DependencyProperty.RegisterAttached("TitleBarHeightStyle", typeof(Style), typeof(PageExOptions), new PropertyMetadata(null));
        public static Style GetTitleBarHeightStyle(DependencyObject obj) {
            return (Style)obj.GetValue(TitleBarHeightStyleProperty);
        }
        public static void SetTitleBarHeightStyle(DependencyObject obj, Style value) {
            obj.SetValue(TitleBarHeightStyleProperty, value);
        }

        /// <summary>
        /// Thickness is a struct, so the default of uniform zero is never null, and an unset target
        /// reads back as zero on all four sides.
        /// </summary>
        public static readonly DependencyProperty TitleBarBorderThicknessProperty = DependencyProperty.RegisterAttached("TitleBarBorderThickness", typeof(Thickness), typeof(PageExOptions), new PropertyMetadata(new Thickness(0)));
        public static Thickness GetTitleBarBorderThickness(DependencyObject obj) {
            return (Thickness)obj.GetValue(TitleBarBorderThicknessProperty);
        }
        public static void SetTitleBarBorderThickness(DependencyObject obj, Thickness value) {
            obj.SetValue(TitleBarBorderThicknessProperty, value);
        }

        /// <summary>
        /// The default is the shared Brushes.Transparent instance, which is frozen, so one default
        /// object can be shared by every target.
        /// </summary>
        public static readonly DependencyProperty TitleBarBorderBrushProperty = DependencyProperty.RegisterAttached("TitleBarBorderBrush", typeof(Brush), typeof(PageExOptions), new PropertyMetadata(Brushes.Transparent));
        public static Brush GetTitleBarBorderBrush(DependencyObject obj) {
            return (Brush)obj.GetValue(TitleBarBorderBrushProperty);
        }
        public static void SetTitleBarBorderBrush(DependencyObject obj, Brush value) {
            obj.SetValue(TitleBarBorderBrushProperty, value);
        }

        /// <summary>
        /// Defaults to string.Empty, so an unset subtitle reads back as "" rather than null; a null
        /// passed to the setter is still stored as null.
        /// </summary>
        public static readonly DependencyProperty SubtitleProperty = DependencyProperty.RegisterAttached("Subtitle", typeof(string), typeof(PageExOptions), new PropertyMetadata(string.Empty));
        public static string GetSubtitle(DependencyObject obj) {
            return (string)obj.GetValue(SubtitleProperty);
        }
        public static void SetSubtitle(DependencyObject obj, string value) {
            obj.SetValue(SubtitleProperty, value);
        }
    }
}
