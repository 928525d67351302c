/*
 * Declares attached properties describing how an item in a combo box list looks while highlighted:
 * icon, icon brush, background, border brush, border thickness, opacity, foreground and font
 * weight. Each is registered with ComboBoxItemOptions as owner and exposed through a static
 * Get/Set pair that forwards to GetValue and SetValue on the object given. The class extends
 * ListBoxItemOptions, so by C# rules that base's static members can also be reached through this
 * class name. No property has a change callback, so a value has effect only where a style or
 * trigger binds to it.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ComboBoxItemOptions : ListBoxItemOptions
    {
        #region HighlightedIcon

        /// <summary>
        /// The default is string.Empty rather than null, so a reader always gets a string object
        /// when no highlighted icon was set on the element or any value source above it.
        /// </summary>
        public static readonly DependencyProperty HighlightedIconProperty =
            DependencyProperty.RegisterAttached("HighlightedIcon", typeof(string), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(string.Empty));
        /// <summary>
        /// As with every getter here, the cast relies on WPF having checked the value's type when
        /// it was stored; passing a null obj throws.
        /// </summary>
        public static string GetHighlightedIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(HighlightedIconProperty);
        }

        public static void SetHighlightedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(HighlightedIconProperty, value);
        }

        #endregion
        #region HighlightedIconBrush

        /// <summary>
        /// Only the icon brush and foreground default to black; the fill-type brushes below default
        /// to transparent.
        /// </summary>
        public static readonly DependencyProperty HighlightedIconBrushProperty =
            DependencyProperty.RegisterAttached("HighlightedIconBrush", typeof(Brush), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(Brushes.Black));
        public static Brush GetHighlightedIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(HighlightedIconBrushProperty);
        }

        public static void SetHighlightedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(HighlightedIconBrushProperty, value);
        }

        #endregion
        #region HighlightedBackground

        /// <summary>
        /// A transparent default means the highlighted state adds no visible fill until a brush is
        /// given.
        /// </summary>
        public static readonly DependencyProperty HighlightedBackgroundProperty =
            DependencyProperty.RegisterAttached("HighlightedBackground", typeof(Brush), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(Brushes.Transparent));
        public static Brush GetHighlightedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(HighlightedBackgroundProperty);
        }

        public static void SetHighlightedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(HighlightedBackgroundProperty, value);
        }

        #endregion
        #region HighlightedBorderBrush

        public static readonly DependencyProperty HighlightedBorderBrushProperty =
            DependencyProperty.RegisterAttached("HighlightedBorderBrush", typeof(Brush), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(Brushes.Transparent));
        public static Brush GetHighlightedBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(HighlightedBorderBrushProperty);
        }

        public static void SetHighlightedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(HighlightedBorderBrushProperty, value);
        }

        #endregion
        #region HighlightedOpacity

        /// <summary>
        /// The d suffix is required: the metadata default must match the registered double type
        /// exactly, and an int would make registration throw on first use of the class; no coercion
        /// keeps values between 0 and 1.
        /// </summary>
        public static readonly DependencyProperty HighlightedOpacityProperty =
            DependencyProperty.RegisterAttached("HighlightedOpacity", typeof(double), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(1d));
        public static double GetHighlightedOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(HighlightedOpacityProperty);
        }

        public static void SetHighlightedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(HighlightedOpacityProperty, value);
        }

        #endregion
        #region HighlightedForeground

        public static readonly DependencyProperty HighlightedForegroundProperty =
            DependencyProperty.RegisterAttached("HighlightedForeground", typeof(Brush), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(Brushes.Black));
        public static Brush GetHighlightedForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(HighlightedForegroundProperty);
        }

        public static void SetHighlightedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(HighlightedForegroundProperty, value);
        }

        #endregion
        #region HighlightedBorderThickness

        /// <summary>
        /// default(Thickness) is zero on all four sides, so a highlighted border draws nothing
        /// until this is set, even when HighlightedBorderBrush has a brush.
        /// </summary>
        public static readonly DependencyProperty HighlightedBorderThicknessProperty =
            DependencyProperty.RegisterAttached("HighlightedBorderThickness", typeof(Thickness), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(default(Thickness)));
        public static Thickness GetHighlightedBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(HighlightedBorderThicknessProperty);
        }

        public static void SetHighlightedBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(HighlightedBorderThicknessProperty, value);
        }

        #endregion
        #region HighlightedFontWeight

        /// <summary>
        /// The default is the FontWeight struct's own default value rather than a weight chosen
        /// here, so set it when the highlighted weight matters.
        /// </summary>
        public static readonly DependencyProperty HighlightedFontWeightProperty =
            DependencyProperty.RegisterAttached("HighlightedFontWeight", typeof(FontWeight), typeof(ComboBoxItemOptions),
                                                new PropertyMetadata(default(FontWeight)));
        public static FontWeight GetHighlightedFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(HighlightedFontWeightProperty);
        }

        public static void SetHighlightedFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(HighlightedFontWeightProperty, value);
        }
        #endregion
    }
}
