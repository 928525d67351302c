/*
 * Defines attached properties that describe how a tree item looks in two states, selected and
 * expanded, plus a header width and height. Each state has the same eight settings: background,
 * border brush, opacity, foreground, border thickness, font weight, icon string and icon brush, so
 * the two sets mirror each other. Every property is a static RegisterAttached field with a typed
 * getter and setter over GetValue and SetValue. The class only stores values on the element;
 * nothing here switches between the states.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows;
    using System.Windows.Media;

    public class TreeViewItemOptions : ControlOptions
    {
        /// <summary>
        /// Background and border brush default to Brushes.Transparent, a frozen brush shared by
        /// every element that leaves them unset.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.RegisterAttached("SelectedBackground", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(Brushes.Transparent));
        public static Brush GetSelectedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedBackgroundProperty);
        }
        /// <summary>
        /// SetValue checks the value against the registered type, but the typed parameter already
        /// limits it to a Brush or null.
        /// </summary>
        public static void SetSelectedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBackgroundProperty, value);
        }

        public static readonly DependencyProperty SelectedBorderBrushProperty = DependencyProperty.RegisterAttached("SelectedBorderBrush", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(Brushes.Transparent));
        public static Brush GetSelectedBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedBorderBrushProperty);
        }
        public static void SetSelectedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedBorderBrushProperty, value);
        }

        /// <summary>
        /// Opacity defaults to 1.0, fully opaque; WPF opacity runs from 0 to 1, and nothing here
        /// clamps a value outside that range.
        /// </summary>
        public static readonly DependencyProperty SelectedOpacityProperty = DependencyProperty.RegisterAttached("SelectedOpacity", typeof(double), typeof(TreeViewItemOptions), new PropertyMetadata(1.0));
        public static double GetSelectedOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(SelectedOpacityProperty);
        }
        /// <summary>
        /// Any double is stored as given, including NaN or negatives.
        /// </summary>
        public static void SetSelectedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(SelectedOpacityProperty, value);
        }

        /// <summary>
        /// Foreground defaults to Brushes.Black, unlike the transparent background and border, so
        /// an unset foreground reads as black rather than transparent.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.RegisterAttached("SelectedForeground", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(Brushes.Black));
        public static Brush GetSelectedForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedForegroundProperty);
        }
        public static void SetSelectedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedForegroundProperty, value);
        }

        /// <summary>
        /// default(Thickness) is zero on all four sides, so the selected border thickness reads as
        /// zero until set, whatever border brush is given.
        /// </summary>
        public static readonly DependencyProperty SelectedBorderThicknessProperty = DependencyProperty.RegisterAttached("SelectedBorderThickness", typeof(Thickness), typeof(TreeViewItemOptions), new PropertyMetadata(default(Thickness)));
        public static Thickness GetSelectedBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(SelectedBorderThicknessProperty);
        }
        /// <summary>
        /// Thickness is a struct, so SetValue boxes it and the getter unboxes it; null cannot be
        /// stored for a value-typed property, so the cast never meets null.
        /// </summary>
        public static void SetSelectedBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(SelectedBorderThicknessProperty, value);
        }

        /// <summary>
        /// default(FontWeight) is the struct's default value rather than a named weight taken from
        /// FontWeights.
        /// </summary>
        public static readonly DependencyProperty SelectedFontWeightProperty = DependencyProperty.RegisterAttached("SelectedFontWeight", typeof(FontWeight), typeof(TreeViewItemOptions), new PropertyMetadata(default(FontWeight)));
        public static FontWeight GetSelectedFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(SelectedFontWeightProperty);
        }
        public static void SetSelectedFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(SelectedFontWeightProperty, value);
        }

        /// <summary>
        /// Icon is a string that defaults to string.Empty rather than null, so the getter returns a
        /// non-null string on an unset element.
        /// </summary>
        public static readonly DependencyProperty SelectedIconProperty = DependencyProperty.RegisterAttached("SelectedIcon", typeof(string), typeof(TreeViewItemOptions), new PropertyMetadata(string.Empty));
        /// <summary>
        /// If null was set explicitly, the cast returns null, so callers cannot count on a non-null
        /// string after SetSelectedIcon(obj, null).
        /// </summary>
        public static string GetSelectedIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(SelectedIconProperty);
        }
        public static void SetSelectedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(SelectedIconProperty, value);
        }

        /// <summary>
        /// Icon brush is the only selected brush that defaults to null rather than a stock brush,
        /// so callers reading it must handle null.
        /// </summary>
        public static readonly DependencyProperty SelectedIconBrushProperty = DependencyProperty.RegisterAttached("SelectedIconBrush", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(null));
        public static Brush GetSelectedIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SelectedIconBrushProperty);
        }
        public static void SetSelectedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(SelectedIconBrushProperty, value);
        }

        /// <summary>
        /// Header sizes default to NaN, meaning unset; check with double.IsNaN because NaN never
        /// compares equal to itself.
        /// </summary>
        public static readonly DependencyProperty HeaderWidthProperty = DependencyProperty.RegisterAttached("HeaderWidth", typeof(double), typeof(TreeViewItemOptions), new PropertyMetadata(double.NaN));
        public static double GetHeaderWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(HeaderWidthProperty);
        }
        public static void SetHeaderWidth(DependencyObject obj, double value)
        {
            obj.SetValue(HeaderWidthProperty, value);
        }

        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.RegisterAttached("HeaderHeight", typeof(double), typeof(TreeViewItemOptions), new PropertyMetadata(double.NaN));
        public static double GetHeaderHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeaderHeightProperty);
        }
        public static void SetHeaderHeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeaderHeightProperty, value);
        }

        /// <summary>
        /// The expanded brushes mirror the selected ones: transparent by default, sharing the same
        /// frozen instance.
        /// </summary>
        public static readonly DependencyProperty ExpandedBackgroundProperty = DependencyProperty.RegisterAttached("ExpandedBackground", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(Brushes.Transparent));
        public static Brush GetExpandedBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ExpandedBackgroundProperty);
        }
        public static void SetExpandedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ExpandedBackgroundProperty, value);
        }

        public static readonly DependencyProperty ExpandedBorderBrushProperty = DependencyProperty.RegisterAttached("ExpandedBorderBrush", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(Brushes.Transparent));
        public static Brush GetExpandedBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ExpandedBorderBrushProperty);
        }
        public static void SetExpandedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ExpandedBorderBrushProperty, value);
        }

        /// <summary>
        /// Expanded opacity also starts at 1.0 and accepts any double without a range check.
        /// </summary>
        public static readonly DependencyProperty ExpandedOpacityProperty = DependencyProperty.RegisterAttached("ExpandedOpacity", typeof(double), typeof(TreeViewItemOptions), new PropertyMetadata(1.0));
        public static double GetExpandedOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(ExpandedOpacityProperty);
        }
        public static void SetExpandedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(ExpandedOpacityProperty, value);
        }

        /// <summary>
        /// Black default, matching SelectedForeground.
        /// </summary>
        public static readonly DependencyProperty ExpandedForegroundProperty = DependencyProperty.RegisterAttached("ExpandedForeground", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(Brushes.Black));
        public static Brush GetExpandedForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ExpandedForegroundProperty);
        }
        public static void SetExpandedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ExpandedForegroundProperty, value);
        }

        /// <summary>
        /// Zero thickness by default, as with the selected border.
        /// </summary>
        public static readonly DependencyProperty ExpandedBorderThicknessProperty = DependencyProperty.RegisterAttached("ExpandedBorderThickness", typeof(Thickness), typeof(TreeViewItemOptions), new PropertyMetadata(default(Thickness)));
        public static Thickness GetExpandedBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ExpandedBorderThicknessProperty);
        }
        public static void SetExpandedBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ExpandedBorderThicknessProperty, value);
        }

        /// <summary>
        /// Same struct default weight as SelectedFontWeight.
        /// </summary>
        public static readonly DependencyProperty ExpandedFontWeightProperty = DependencyProperty.RegisterAttached("ExpandedFontWeight", typeof(FontWeight), typeof(TreeViewItemOptions), new PropertyMetadata(default(FontWeight)));
        public static FontWeight GetExpandedFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(ExpandedFontWeightProperty);
        }
        public static void SetExpandedFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(ExpandedFontWeightProperty, value);
        }

        /// <summary>
        /// Empty-string default like SelectedIcon; an explicit null still reads back as null.
        /// </summary>
        public static readonly DependencyProperty ExpandedIconProperty = DependencyProperty.RegisterAttached("ExpandedIcon", typeof(string), typeof(TreeViewItemOptions), new PropertyMetadata(string.Empty));
        public static string GetExpandedIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(ExpandedIconProperty);
        }
        /// <summary>
        /// The icon string is stored as given, with no parsing or lookup.
        /// </summary>
        public static void SetExpandedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(ExpandedIconProperty, value);
        }

        /// <summary>
        /// Null default; unlike the other expanded brushes, it has no stock fallback.
        /// </summary>
        public static readonly DependencyProperty ExpandedIconBrushProperty = DependencyProperty.RegisterAttached("ExpandedIconBrush", typeof(Brush), typeof(TreeViewItemOptions), new PropertyMetadata(null));
        public static Brush GetExpandedIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ExpandedIconBrushProperty);
        }
        public static void SetExpandedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ExpandedIconBrushProperty, value);
        }
    }
}
