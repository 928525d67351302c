/*
 * Declares attached properties for a numeric keyboard's layout and caption sizes: button width and
 * height, row and column spacing, and font sizes for the confirm, cancel, clear, backspace and
 * hide-keyboard captions. Each property is a double registered with a fixed default, and its
 * static Get and Set methods forward to GetValue and SetValue on the target object. Because every
 * default here is non-null, reading a property from a target where it was never set returns the
 * registered number rather than null.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Unlike the other option types in this document, this class has no base class beyond object,
    /// and every member is static.
    /// </summary>
    public class NumericKeyboardOptions
    {
        /// <summary>
        /// Button width
        /// </summary>
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.RegisterAttached("ButtonWidth", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(100.0));
        /// <summary>
        /// Unboxing cast to double; SetValue rejects non-double values, so stored values always
        /// pass the cast.
        /// </summary>
        public static double GetButtonWidth(DependencyObject obj) {
            return (double)obj.GetValue(ButtonWidthProperty);
        }
        public static void SetButtonWidth(DependencyObject obj, double value) {
            obj.SetValue(ButtonWidthProperty, value);
        }

        /// <summary>
        /// Button height
        /// </summary>
        public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.RegisterAttached("ButtonHeight", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(100.0));
        public static double GetButtonHeight(DependencyObject obj) {
            return (double)obj.GetValue(ButtonHeightProperty);
        }
        public static void SetButtonHeight(DependencyObject obj, double value) {
            obj.SetValue(ButtonHeightProperty, value);
        }

        /// <summary>
        /// Row spacing
        /// </summary>
        public static readonly DependencyProperty RowSpacingProperty = DependencyProperty.RegisterAttached("RowSpacing", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(0.0));
        public static double GetRowSpacing(DependencyObject obj) {
            return (double)obj.GetValue(RowSpacingProperty);
        }
        public static void SetRowSpacing(DependencyObject obj, double value) {
            obj.SetValue(RowSpacingProperty, value);
        }

        /// <summary>
        /// Column spacing
        /// </summary>
        public static readonly DependencyProperty ColumnSpacingProperty = DependencyProperty.RegisterAttached("ColumnSpacing", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(0.0));
        public static double GetColumnSpacing(DependencyObject obj) {
            return (double)obj.GetValue(ColumnSpacingProperty);
        }
        public static void SetColumnSpacing(DependencyObject obj, double value) {
            obj.SetValue(ColumnSpacingProperty, value);
        }

        /// <summary>
        /// Confirm caption font size
        /// </summary>
        public static readonly DependencyProperty ConfirmCaptionFontSizeProperty = DependencyProperty.RegisterAttached("ConfirmCaptionFontSize", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(16.0));
        public static double GetConfirmCaptionFontSize(DependencyObject obj) {
            return (double)obj.GetValue(ConfirmCaptionFontSizeProperty);
        }
        public static void SetConfirmCaptionFontSize(DependencyObject obj, double value) {
            obj.SetValue(ConfirmCaptionFontSizeProperty, value);
        }

        /// <summary>
        /// Cancel caption font size
        /// </summary>
        public static readonly DependencyProperty CancelCaptionFontSizeProperty = DependencyProperty.RegisterAttached("CancelCaptionFontSize", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(16.0));
        public static double GetCancelCaptionFontSize(DependencyObject obj) {
            return (double)obj.GetValue(CancelCaptionFontSizeProperty);
        }
        public static void SetCancelCaptionFontSize(DependencyObject obj, double value) {
            obj.SetValue(CancelCaptionFontSizeProperty, value);
        }

        /// <summary>
        /// Clear caption font size
        /// </summary>
        public static readonly DependencyProperty ClearCaptionFontSizeProperty = DependencyProperty.RegisterAttached("ClearCaptionFontSize", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(16.0));
        public static double GetClearCaptionFontSize(DependencyObject obj) {
            return (double)obj.GetValue(ClearCaptionFontSizeProperty);
        }
        public static void SetClearCaptionFontSize(DependencyObject obj, double value) {
            obj.SetValue(ClearCaptionFontSizeProperty, value);
        }

        /// <summary>
        /// Backspace font size
        /// </summary>
        public static readonly DependencyProperty BackspaceFontSizeProperty = DependencyProperty.RegisterAttached("BackspaceFontSize", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(32.0));
        public static double GetBackspaceFontSize(DependencyObject obj) {
            return (double)obj.GetValue(BackspaceFontSizeProperty);
        }
        public static void SetBackspaceFontSize(DependencyObject obj, double value) {
            obj.SetValue(BackspaceFontSizeProperty, value);
        }

        /// <summary>
        /// Hide keyboard font size
        /// </summary>
        public static readonly DependencyProperty HideKeyboardFontSizeProperty = DependencyProperty.RegisterAttached("HideKeyboardFontSize", typeof(double), typeof(NumericKeyboardOptions), new PropertyMetadata(32.0));
        public static double GetHideKeyboardFontSize(DependencyObject obj) {
            return (double)obj.GetValue(HideKeyboardFontSizeProperty);
        }
        public static void SetHideKeyboardFontSize(DependencyObject obj, double value) {
            obj.SetValue(HideKeyboardFontSizeProperty, value);
        }
    }
}
