/*
 * Declares attached properties for a selected ListBox item: an icon string and its brush, plus
 * background, border brush, border thickness, opacity, foreground and font weight. The last six
 * match DataGridRowOptions in name, type and default. They are registered separately, with
 * ListBoxItemOptions as owner, so they are distinct properties: a value set through one class is
 * not seen through the other. Each value lives on the object passed to its static Get/Set pair,
 * and the class itself holds no state.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ListBoxItemOptions : ControlOptions
    {
        /// <summary>
        /// The default is string.Empty rather than null, so GetSelectedIcon returns a non-null
        /// string even when no icon was set. ExpandedIcon in ExpanderOptions, by contrast, defaults
        /// to null.
        /// </summary>
        public static readonly DependencyProperty SelectedIconProperty =
            DependencyProperty.RegisterAttached("SelectedIcon",
                                                typeof(string),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(string.Empty));

        public static string GetSelectedIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(SelectedIconProperty);
        }

        public static void SetSelectedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(SelectedIconProperty, value);
        }

        /// <summary>
        /// The icon brush defaults to null, unlike the transparent brushes below, so a reader gets
        /// null until a brush is set.
        /// </summary>
        public static readonly DependencyProperty SelectedIconBrushProperty =
            DependencyProperty.RegisterAttached("SelectedIconBrush",
                                                typeof(Brush),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(null));



        public static Brush GetSelectedIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedIconBrushProperty);
        }

        public static void SetSelectedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedIconBrushProperty, value);
        }





        /// <summary>
        /// This property has the same name as DataGridRowOptions.SelectedBackgroundProperty. WPF
        /// keys each registration by name and owner type together, so the two do not clash.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedBackground",
                                                typeof(Brush),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        public static Brush GetSelectedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedBackgroundProperty);
        }

        public static void SetSelectedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBackgroundProperty, value);
        }

        /// <summary>
        /// The transparent default, a frozen shared brush, is handed to every item that has no
        /// border brush of its own.
        /// </summary>
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.RegisterAttached("SelectedBorderBrush",
                                                typeof(Brush),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        public static Brush GetSelectedBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedBorderBrushProperty);
        }

        public static void SetSelectedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBorderBrushProperty, value);
        }


        /// <summary>
        /// Opacity is stored as given, with no coercion to the 0 to 1 range. The literal 1d keeps
        /// the default typed as double.
        /// </summary>
        public static readonly DependencyProperty SelectedOpacityProperty =
            DependencyProperty.RegisterAttached("SelectedOpacity",
                                                typeof(double),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(1d));

        public static double GetSelectedOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(SelectedOpacityProperty);
        }

        public static void SetSelectedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(SelectedOpacityProperty, value);
        }

        /// <summary>
        /// The foreground defaults to black, so unlike the transparent background and border
        /// brushes, an unset item still reads back a visible text brush.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedForeground",
                                                typeof(Brush),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(Brushes.Black));

        public static Brush GetSelectedForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedForegroundProperty);
        }

        public static void SetSelectedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedForegroundProperty, value);
        }

        /// <summary>
        /// The thickness is zero on all sides by default. Together with the transparent border
        /// brush, an unset selected item reads back neither a border width nor a visible border
        /// color.
        /// </summary>
        public static readonly DependencyProperty SelectedBorderThicknessProperty =
            DependencyProperty.RegisterAttached("SelectedBorderThickness",
                                                typeof(Thickness),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(default(Thickness)));

        public static Thickness GetSelectedBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(SelectedBorderThicknessProperty);
        }

        public static void SetSelectedBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(SelectedBorderThicknessProperty, value);
        }

        /// <summary>
        /// default(FontWeight) compares equal to FontWeights.Normal, so an unset item reads back
        /// normal weight.
        /// </summary>
        public static readonly DependencyProperty SelectedFontWeightProperty =
            DependencyProperty.RegisterAttached("SelectedFontWeight",
                                                typeof(FontWeight),
                                                typeof(ListBoxItemOptions),
                                                new PropertyMetadata(default(FontWeight)));

        public static FontWeight GetSelectedFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(SelectedFontWeightProperty);
        }

        public static void SetSelectedFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(SelectedFontWeightProperty, value);
        }
    }
}
