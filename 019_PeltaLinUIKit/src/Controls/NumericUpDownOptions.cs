/*
 * Declares attached properties for a numeric up-down control: styles for its numeric box and its
 * increase and decrease buttons, plus a button width and height. The static Get and Set methods
 * forward to GetValue and SetValue on the target. The styles default to null and both sizes
 * default to double.NaN, so an unset value reads back as null or NaN rather than a real size.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class NumericUpDownOptions : ControlOptions
    {
        /// <summary>
        /// Null default; reading it on an unset target returns null without throwing.
        /// </summary>
        public static readonly DependencyProperty NumericBoxStyleProperty = DependencyProperty.RegisterAttached("NumericBoxStyle", typeof(Style), typeof(NumericUpDownOptions), new PropertyMetadata(null));
        public static Style GetNumericBoxStyle(DependencyObject obj) {
            return (Style)obj.GetValue(NumericBoxStyleProperty);
        }
        public static void SetNumericBoxStyle(DependencyObject obj, Style value) {
            obj.SetValue(NumericBoxStyleProperty, value);
        }

        /// <summary>
        /// Increase-button style, independent of the decrease-button style below; both default to
        /// null.
        /// </summary>
        public static readonly DependencyProperty IncreaseButtonStyleProperty = DependencyProperty.RegisterAttached("IncreaseButtonStyle", typeof(Style), typeof(NumericUpDownOptions), new PropertyMetadata(null));
        public static Style GetIncreaseButtonStyle(DependencyObject obj) {
            return (Style)obj.GetValue(IncreaseButtonStyleProperty);
        }
        public static void SetIncreaseButtonStyle(DependencyObject obj, Style value) {
            obj.SetValue(IncreaseButtonStyleProperty, value);
        }

        /// <summary>
        /// Decrease-button style, null until set.
        /// </summary>
        public static readonly DependencyProperty DecreaseButtonStyleProperty = DependencyProperty.RegisterAttached("DecreaseButtonStyle", typeof(Style), typeof(NumericUpDownOptions), new PropertyMetadata(null));
        public static Style GetDecreaseButtonStyle(DependencyObject obj) {
            return (Style)obj.GetValue(DecreaseButtonStyleProperty);
        }
        public static void SetDecreaseButtonStyle(DependencyObject obj, Style value) {
            obj.SetValue(DecreaseButtonStyleProperty, value);
        }


        /// <summary>
        /// Defaults to double.NaN rather than a number; test for unset with double.IsNaN, because
        /// NaN never equals itself.
        /// </summary>
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.RegisterAttached("ButtonWidth", typeof(double), typeof(NumericUpDownOptions), new PropertyMetadata(double.NaN));
        public static double GetButtonWidth(DependencyObject obj) {
            return (double)obj.GetValue(ButtonWidthProperty);
        }
        public static void SetButtonWidth(DependencyObject obj, double value) {
            obj.SetValue(ButtonWidthProperty, value);
        }

        /// <summary>
        /// NaN default, like the width; the two sizes are set and read separately.
        /// </summary>
        public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.RegisterAttached("ButtonHeight", typeof(double), typeof(NumericUpDownOptions), new PropertyMetadata(double.NaN));
        public static double GetButtonHeight(DependencyObject obj) {
            return (double)obj.GetValue(ButtonHeightProperty);
        }
        public static void SetButtonHeight(DependencyObject obj, double value) {
            obj.SetValue(ButtonHeightProperty, value);
        }
    }
}
