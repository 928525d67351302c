/*
 * Declares attached properties for how a selected DataGrid row looks: background, border brush,
 * border thickness, opacity, foreground and font weight. Each value is stored on the object passed
 * to its static Get/Set pair, so XAML styles or templates can set it and read it back per row. The
 * class holds no state and applies nothing itself. Until a value is set, a reader gets the
 * registered defaults: transparent background and border brushes, opacity 1, a black foreground,
 * zero border thickness and the default FontWeight.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class DataGridRowOptions : ControlOptions
    {
        /// <summary>
        /// Brushes.Transparent is a frozen, shared brush, so a single instance can serve as the
        /// default for every row without being changed through any one of them.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedBackground",
                                                typeof(Brush),
                                                typeof(DataGridRowOptions),
                                                new PropertyMetadata(Brushes.Transparent));

        public static Brush GetSelectedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedBackgroundProperty);
        }

        public static void SetSelectedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBackgroundProperty, value);
        }

        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.RegisterAttached("SelectedBorderBrush",
                                                typeof(Brush),
                                                typeof(DataGridRowOptions),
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
        /// The literal 1d keeps the boxed default a double, matching the registered type; an int
        /// literal would be rejected at registration. No coercion is applied, so set values are
        /// stored as given.
        /// </summary>
        public static readonly DependencyProperty SelectedOpacityProperty =
            DependencyProperty.RegisterAttached("SelectedOpacity",
                                                typeof(double),
                                                typeof(DataGridRowOptions),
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
        /// Unlike the transparent brush defaults, the foreground falls back to Brushes.Black, so an
        /// unset row still reads back a visible color.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedForeground",
                                                typeof(Brush),
                                                typeof(DataGridRowOptions),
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
        /// default(Thickness) is 0 on all four sides. With no value set, the selected border
        /// therefore has zero width, even though a border brush default exists.
        /// </summary>
        public static readonly DependencyProperty SelectedBorderThicknessProperty =
            DependencyProperty.RegisterAttached("SelectedBorderThickness",
                                                typeof(Thickness),
                                                typeof(DataGridRowOptions),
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
        /// default(FontWeight) compares equal to FontWeights.Normal, so an unset selected weight
        /// reads back as normal weight.
        /// </summary>
        public static readonly DependencyProperty SelectedFontWeightProperty =
            DependencyProperty.RegisterAttached("SelectedFontWeight",
                                                typeof(FontWeight),
                                                typeof(DataGridRowOptions),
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
