/*
 * Adds attached properties that turn a WPF TextBox into a bounded number box and switch its input
 * method off. Setting NumberPropertyChanged hooks a LostFocus handler. When the box loses the
 * focus, that handler parses the text with the invariant culture, clamps it to MaxValue and then
 * MinValue, and writes it back only if the text changed. MaxValue and MinValue are plain strings
 * that are read and parsed on every clamp, so they can be changed at any time.
 * DisableChangeInputMethod maps directly onto the WPF InputMethod setting of the same element.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch
{
    /// <summary>
    /// Attached settings of PosTouch's amount boxes (RechargePayPage): NumberPropertyChanged makes a text box a
    /// number box, whose text is kept between MinValue and MaxValue when it loses the focus (text that is no number
    /// is cleared); DisableChangeInputMethod keeps the input method off while the box has the focus.
    /// </summary>
    public static class TextBoxBaseExtension
    {
        /// <summary>
        /// Defaults to false; its change callback adds or removes the clamping handler.
        /// </summary>
        public static readonly DependencyProperty NumberPropertyChangedProperty = DependencyProperty.RegisterAttached(
            "NumberPropertyChanged", typeof(bool), typeof(TextBoxBaseExtension), new PropertyMetadata(false, OnNumberPropertyChanged));

        /// <summary>
        /// Kept as a string and parsed only when a clamp runs. A null or unparsable value means
        /// there is no upper bound.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.RegisterAttached(
            "MaxValue", typeof(string), typeof(TextBoxBaseExtension), new PropertyMetadata(null));

        /// <summary>
        /// Parsed the same way as MaxValue; a null or unparsable value means there is no lower
        /// bound.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.RegisterAttached(
            "MinValue", typeof(string), typeof(TextBoxBaseExtension), new PropertyMetadata(null));

        public static readonly DependencyProperty DisableChangeInputMethodProperty = DependencyProperty.RegisterAttached(
            "DisableChangeInputMethod", typeof(bool), typeof(TextBoxBaseExtension), new PropertyMetadata(false, OnDisableChangeInputMethodChanged));

        public static bool GetNumberPropertyChanged(DependencyObject obj) { return (bool)obj.GetValue(NumberPropertyChangedProperty); }

        public static void SetNumberPropertyChanged(DependencyObject obj, bool value) { obj.SetValue(NumberPropertyChangedProperty, value); }

        public static string GetMaxValue(DependencyObject obj) { return (string)obj.GetValue(MaxValueProperty); }

        public static void SetMaxValue(DependencyObject obj, string value) { obj.SetValue(MaxValueProperty, value); }

        public static string GetMinValue(DependencyObject obj) { return (string)obj.GetValue(MinValueProperty); }

        public static void SetMinValue(DependencyObject obj, string value) { obj.SetValue(MinValueProperty, value); }

        public static bool GetDisableChangeInputMethod(DependencyObject obj) { return (bool)obj.GetValue(DisableChangeInputMethodProperty); }

        public static void SetDisableChangeInputMethod(DependencyObject obj, bool value) { obj.SetValue(DisableChangeInputMethodProperty, value); }

        /// <summary>
        /// Elements that are not a TextBox are ignored. The handler is always removed before it may
        /// be added again, so setting true twice still leaves exactly one subscription, and setting
        /// false removes it.
        /// </summary>
        private static void OnNumberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }
            textBox.LostFocus -= ClampNumber;
            if ((bool)e.NewValue)
            {
                textBox.LostFocus += ClampNumber;
            }
        }

        /// <summary>
        /// Example: MaxValue "100" and text "150" give 150 &gt; 100, so the value becomes 100 and
        /// the text is rewritten as "100". The minimum is checked after the maximum, so if MinValue
        /// is above MaxValue the minimum wins. Empty text is left empty, and text that does not
        /// parse is cleared.
        /// </summary>
        private static void ClampNumber(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (string.IsNullOrEmpty(textBox.Text))
            {
                return;
            }
            decimal value;
            if (!decimal.TryParse(textBox.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                textBox.Text = string.Empty;
                return;
            }
            decimal limit;
            if (decimal.TryParse(GetMaxValue(textBox), NumberStyles.Number, CultureInfo.InvariantCulture, out limit) && value > limit)
            {
                value = limit;
            }
            if (decimal.TryParse(GetMinValue(textBox), NumberStyles.Number, CultureInfo.InvariantCulture, out limit) && value < limit)
            {
                value = limit;
            }
            // The decimal keeps the scale it was typed with, so "5.50" stays "5.50". The text is
            // written only when it differs, which avoids an extra text change for a value that was
            // already in range.
            var text = value.ToString(CultureInfo.InvariantCulture);
            if (text != textBox.Text)
            {
                textBox.Text = text;
            }
        }

        /// <summary>
        /// The input method is set explicitly in both directions: true switches it off, and false
        /// switches it back on.
        /// </summary>
        private static void OnDisableChangeInputMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputMethod.SetIsInputMethodEnabled(d, !(bool)e.NewValue);
        }
    }
}
