/*
 * Declares attached properties that hold how a button-like element should look while pressed:
 * background, border brush, opacity, icon, icon brush, foreground and font weight. Each uses the
 * same pattern: a static DependencyProperty registered as attached with ButtonBaseOptions as
 * owner, plus a static Get/Set pair that forwards to GetValue and SetValue on the object passed
 * in. No registration adds a change callback or validation, so a set value is only stored and
 * shows on screen where a style or template reads it. The properties share no state and need no
 * call order.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Controls
{
    public class ButtonBaseOptions : ControlOptions
    {
        #region PressedBackground

        /// <summary>
        /// The registered name must match the Get/Set suffix for XAML to resolve
        /// ButtonBaseOptions.PressedBackground; Brushes.Transparent is frozen, so one shared
        /// instance can serve as every element's default.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.RegisterAttached("PressedBackground", typeof(Brush), typeof(ButtonBaseOptions), 
                                                new PropertyMetadata(Brushes.Transparent));
        public static Brush GetPressedBackground(DependencyObject obj)
        {
            // The unboxing cast holds because WPF refuses values that are not of the registered
            // type when they are set; a null obj throws before any lookup.
            return (Brush)obj.GetValue(PressedBackgroundProperty);
        }

        public static void SetPressedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PressedBackgroundProperty, value);
        }

        #endregion

        #region PressedBorderBrush

        /// <summary>
        /// Identifies the PressedBorderBrush XAML attached property.
        /// </summary>
        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.RegisterAttached("PressedBorderBrush", typeof(Brush), typeof(ButtonBaseOptions), 
                                                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Gets the PressedBorderBrush XAML attached property.
        /// </summary>
        public static Brush GetPressedBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PressedBorderBrushProperty);
        }

        /// <summary>
        /// Sets the PressedBorderBrush XAML attached property.
        /// </summary>
        public static void SetPressedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(PressedBorderBrushProperty, value);
        }

        #endregion

        #region PressedOpacity

        /// <summary>
        /// The default is written 1d, not 1, because WPF requires the metadata default to be
        /// exactly the registered type, and an int here would make registration throw when the
        /// class is first used; nothing limits later values to the 0 to 1 range.
        /// </summary>
        public static readonly DependencyProperty PressedOpacityProperty =
            DependencyProperty.RegisterAttached("PressedOpacity", typeof(double), typeof(ButtonBaseOptions),
                                                new PropertyMetadata(1d));
        public static double GetPressedOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(PressedOpacityProperty);
        }

        public static void SetPressedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(PressedOpacityProperty, value);
        }

        #endregion

        #region PressedIcon

        /// <summary>
        /// The default is null, so a reader gets null rather than text when no pressed icon was
        /// set.
        /// </summary>
        public static readonly DependencyProperty PressedIconProperty =
            DependencyProperty.RegisterAttached("PressedIcon", typeof(string), typeof(ButtonBaseOptions),
                                                new PropertyMetadata(null)); 
        public static string GetPressedIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(PressedIconProperty);
        }

        public static void SetPressedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(PressedIconProperty, value);
        }

        #endregion

        #region PressedIconBrush

        /// <summary>
        /// Icon brush and foreground default to black while background and border default to
        /// transparent, so an unset pressed state draws dark content with no fill.
        /// </summary>
        public static readonly DependencyProperty PressedIconBrushProperty =
            DependencyProperty.RegisterAttached("PressedIconBrush", typeof(Brush), typeof(ButtonBaseOptions),
                                                new PropertyMetadata(Brushes.Black));
        public static Brush GetPressedIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PressedIconBrushProperty);
        }

        public static void SetPressedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(PressedIconBrushProperty, value);
        }

        #endregion

        #region PressedForeground

        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.RegisterAttached("PressedForeground", typeof(Brush), typeof(ButtonBaseOptions),
                                                new PropertyMetadata(Brushes.Black)); 
        public static Brush GetPressedForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PressedForegroundProperty);
        }

        public static void SetPressedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PressedForegroundProperty, value);
        }

        #endregion

        #region PressedFontWeight

        /// <summary>
        /// The default is the FontWeight struct's own default value rather than a weight picked
        /// here, so set it explicitly when the pressed weight matters.
        /// </summary>
        public static readonly DependencyProperty PressedFontWeightProperty =
            DependencyProperty.RegisterAttached("PressedFontWeight", typeof(FontWeight), typeof(ButtonBaseOptions),
                                                new PropertyMetadata(default(FontWeight)));
        public static FontWeight GetPressedFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(PressedFontWeightProperty);
        }

        public static void SetPressedFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(PressedFontWeightProperty, value);
        }
        #endregion
    }
}
