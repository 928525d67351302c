/*
 * Defines attached properties for a text box's look while activated: background, opacity,
 * foreground, border brush, icon and icon brush. It also covers where the input text sits
 * (horizontal and vertical alignment and margin), a flag for hiding the hint on focus, a style for
 * a custom button, and activated foregrounds for a prefix and a suffix. Every property has a
 * public static Get and Set pair that forwards to GetValue and SetValue with no callbacks. A value
 * therefore changes nothing until a template or trigger on the same element reads it. The class
 * derives from ControlOptions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Three activated brushes (background, foreground and border) default to Transparent, while
    /// the icon, prefix and suffix brushes default to Black.
    /// </summary>
    public class TextBoxBaseOptions : ControlOptions
    {
        //////////////////////////////////////////////////////////////////
        //////////////////  ACTIVATED BACKGROUND  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ActivatedBackgroundProperty =
            DependencyProperty.RegisterAttached("ActivatedBackground", typeof(Brush), typeof(TextBoxBaseOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetActivatedBackground(DependencyObject obj)
        {
            // Brushes.Transparent is a frozen shared instance. Code must assign a new brush rather
            // than modify the one returned from an unset element.
            return (Brush)obj.GetValue(ActivatedBackgroundProperty);
        }

        public static void SetActivatedBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ActivatedBackgroundProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  ACTIVATED OPACITY  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ActivatedOpacityProperty =
            DependencyProperty.RegisterAttached("ActivatedOpacity", typeof(double), typeof(TextBoxBaseOptions), new PropertyMetadata(1d));

        public static double GetActivatedOpacity(DependencyObject obj)
        {
            // Defaults to 1d; the double literal is required for the default to match
            // typeof(double). There is no range check, so 1.5 or -1 are stored unchanged.
            return (double)obj.GetValue(ActivatedOpacityProperty);
        }

        public static void SetActivatedOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(ActivatedOpacityProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  ACTIVATED FOREGROUND  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ActivatedForegroundProperty =
            DependencyProperty.RegisterAttached("ActivatedForeground", typeof(Brush), typeof(TextBoxBaseOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetActivatedForeground(DependencyObject obj)
        {
            // Defaults to Transparent, not Black like the icon, prefix and suffix brushes, so code
            // reading this value should not assume a visible color when it is unset.
            return (Brush)obj.GetValue(ActivatedForegroundProperty);
        }

        public static void SetActivatedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ActivatedForegroundProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  ACTIVATED BORDER BRUSH  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ActivatedBorderBrushProperty =
            DependencyProperty.RegisterAttached("ActivatedBorderBrush", typeof(Brush), typeof(TextBoxBaseOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetActivatedBorderBrush(DependencyObject obj)
        {
            // Also Transparent by default, independent of the activated background.
            return (Brush)obj.GetValue(ActivatedBorderBrushProperty);
        }

        public static void SetActivatedBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ActivatedBorderBrushProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  ACTIVATED ICON  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ActivatedIconProperty =
            DependencyProperty.RegisterAttached("ActivatedIcon", typeof(string), typeof(TextBoxBaseOptions), new PropertyMetadata(null));

        public static string GetActivatedIcon(DependencyObject obj)
        {
            // The icon is an arbitrary string, null by default, and its meaning depends on
            // whatever reads it.
            return (string)obj.GetValue(ActivatedIconProperty);
        }

        public static void SetActivatedIcon(DependencyObject obj, string value)
        {
            obj.SetValue(ActivatedIconProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////////  ACTIVATED ICON BRUSH  //////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty ActivatedIconBrushProperty =
            DependencyProperty.RegisterAttached("ActivatedIconBrush", typeof(Brush), typeof(TextBoxBaseOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetActivatedIconBrush(DependencyObject obj)
        {
            // The only activated brush besides the prefix and suffix that defaults to Black.
            return (Brush)obj.GetValue(ActivatedIconBrushProperty);
        }

        public static void SetActivatedIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ActivatedIconBrushProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        ///////////////  INPUT TEXT HORIZONTAL ALIGNMENT  ////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty HorizontalInputTextAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalInputTextAlignment", typeof(HorizontalAlignment), typeof(TextBoxBaseOptions), new PropertyMetadata(HorizontalAlignment.Left));

        public static HorizontalAlignment GetHorizontalInputTextAlignment(DependencyObject obj)
        {
            // Uses the layout HorizontalAlignment enum, not TextAlignment, so the values are Left,
            // Center, Right or Stretch, with Left as the default.
            return (HorizontalAlignment)obj.GetValue(HorizontalInputTextAlignmentProperty);
        }

        public static void SetHorizontalInputTextAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalInputTextAlignmentProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        /////////////////  INPUT TEXT VERTICAL ALIGNMENT  ////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty VerticalInputTextAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalInputTextAlignment", typeof(VerticalAlignment), typeof(TextBoxBaseOptions), new PropertyMetadata(VerticalAlignment.Top));

        public static VerticalAlignment GetVerticalInputTextAlignment(DependencyObject obj)
        {
            // VerticalAlignment.Top is the default; Center, Bottom and Stretch are the other
            // values.
            return (VerticalAlignment)obj.GetValue(VerticalInputTextAlignmentProperty);
        }

        public static void SetVerticalInputTextAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalInputTextAlignmentProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        /////////////////////  INPUT TEXT MARGIN  ////////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty InputTextMarginProperty =
            DependencyProperty.RegisterAttached("InputTextMargin", typeof(Thickness), typeof(TextBoxBaseOptions), new PropertyMetadata(new Thickness()));

        public static Thickness GetInputTextMargin(DependencyObject obj)
        {
            // The zero Thickness default adds no offset. As an example, new Thickness(4, 0, 4, 0)
            // would add 4 on the left and right only.
            return (Thickness)obj.GetValue(InputTextMarginProperty);
        }

        public static void SetInputTextMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(InputTextMarginProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        ///////////////////  hide hint on focused  ///////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty HideHintOnFocusedProperty =
            DependencyProperty.RegisterAttached("HideHintOnFocused", typeof(bool), typeof(TextBoxBaseOptions), new PropertyMetadata(false));

        /// <summary>
        ///     Gets the HideHintOnFocused property.  This dependency property indicates whether the hint should be hide when the elements is focused.
        /// </summary>
        public static bool GetHideHintOnFocused(DependencyObject obj)
        {
            // Returns false unless set, so by default the hint is not marked for hiding on focus.
            return (bool)obj.GetValue(HideHintOnFocusedProperty);
        }

        /// <summary>
        ///     Sets the HideHintOnFocused property.  This dependency property indicates whether the hint should be hide when the elements is focused.
        /// </summary>
        public static void SetHideHintOnFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(HideHintOnFocusedProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        ////////////////////  CUSTOM BUTTON STYLE  ///////////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty CustomButtonStyleProperty =
            DependencyProperty.RegisterAttached("CustomButtonStyle", typeof(Style), typeof(TextBoxBaseOptions), new PropertyMetadata((Style)null));

        public static Style GetCustomButtonStyle(DependencyObject obj)
        {
            // Writing (Style)null makes the compiler pick the PropertyMetadata(object) overload. A
            // bare null, as elsewhere, binds to the PropertyChangedCallback overload instead.
            // Either way, reads return null until a style is set.
            return (Style)obj.GetValue(CustomButtonStyleProperty);
        }

        public static void SetCustomButtonStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(CustomButtonStyleProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////  PREFIX ACTIVATED FOREGROUND  //////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty PrefixActivatedForegroundProperty =
            DependencyProperty.RegisterAttached("PrefixActivatedForeground", typeof(Brush), typeof(TextBoxBaseOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetPrefixActivatedForeground(DependencyObject obj)
        {
            // The prefix and suffix activated foregrounds are separate properties, both Black by
            // default, so changing one leaves the other as it was.
            return (Brush)obj.GetValue(PrefixActivatedForegroundProperty);
        }

        public static void SetPrefixActivatedForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PrefixActivatedForegroundProperty, value);
        }

        //////////////////////////////////////////////////////////////////
        //////////////  SUFFIX ACTIVATED FOREGROUND  //////////////////
        //////////////////////////////////////////////////////////////////
        public static readonly DependencyProperty SuffixActivatedForegroundProperty =
            DependencyProperty.RegisterAttached("SuffixActivatedForeground", typeof(Brush), typeof(TextBoxBaseOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetSuffixActivatedForeground(DependencyObject obj)
        {
            // Reads Black on any element where it was never set.
            return (Brush)obj.GetValue(SuffixActivatedForegroundProperty);
        }

        public static void SetSuffixActivatedForeground(DependencyObject obj, Brush value)
        {
            // Any Brush is accepted, including null, which replaces the Black default with a
            // stored null.
            obj.SetValue(SuffixActivatedForegroundProperty, value);
        }
    }
}
