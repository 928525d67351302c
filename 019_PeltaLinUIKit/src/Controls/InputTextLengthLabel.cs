/*
 * Shows the character count of an attached TextBox beside its limit, formatted with "{0}/{1}".
 * When the base class hands over a text box, OnSetTextBox unhooks TextChanged from the previous
 * box, subscribes to the new one and seeds InputTextLength. It then binds Content to a
 * MultiBinding that combines InputTextLength with the box's MaxLength. Passing null clears that
 * binding instead.
 */
using PeltaLin.UIKit.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Controls
{
    public class InputTextLengthLabel : TextBoxInfoLabel
    {
        private static readonly DependencyPropertyKey InputTextLengthPropertyKey = DependencyProperty.RegisterReadOnly(nameof(InputTextLength), typeof(int), typeof(InputTextLengthLabel), new FrameworkPropertyMetadata(0));

        private TextBox _textBox;

        public int InputTextLength
        {
            // Read-only outside the class; updated when a text box is attached and from its TextChanged event.
            get => (int)GetValue(InputTextLengthPropertyKey.DependencyProperty);
            private set => SetValue(InputTextLengthPropertyKey, value);
        }

        protected override void OnSetTextBox(TextBox textBox)
        {
            if (_textBox != null)
            {
                _textBox.TextChanged -= TextBoxTextChangedHandler;
            }

            _textBox = textBox;

            if (_textBox != null)
            {
                // Removing before adding leaves exactly one subscription, even when the same box
                // is passed in again.
                _textBox.TextChanged -= TextBoxTextChangedHandler;
                _textBox.TextChanged += TextBoxTextChangedHandler;
                // The count is seeded here because TextChanged reports only later edits. Null text
                // counts as 0.
                InputTextLength = _textBox.Text?.Length ?? 0;

                var binding1 = new Binding()
                {
                    Source = _textBox,
                    Path = new PropertyPath(TextBox.MaxLengthProperty),
                    Mode = BindingMode.OneWay
                };

                var binding2 = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(InputTextLengthPropertyKey.DependencyProperty),
                    Mode = BindingMode.OneWay
                };

                // The order matters: binding2 (the length) fills {0} and binding1 (MaxLength)
                // fills {1}, so 12 typed characters against a MaxLength of 50 read "12/50".
                var multiBinding = new MultiBinding
                {
                    Bindings =
                    {
                        binding2,
                        binding1
                    },
                    Converter = new StringFormatMultiValueConverter(),
                    ConverterParameter = "{0}/{1}"
                };
                SetBinding(ContentProperty, multiBinding);
            }
            else
            {
                BindingOperations.ClearBinding(this, ContentProperty);
            }
        }

        private void TextBoxTextChangedHandler(object sender, TextChangedEventArgs e)
        {
            // Reads the sender rather than _textBox, and falls back to 0 when the sender is not a
            // TextBox or has no text.
            InputTextLength = (sender as TextBox)?.Text?.Length ?? 0;
        }
    }
}
