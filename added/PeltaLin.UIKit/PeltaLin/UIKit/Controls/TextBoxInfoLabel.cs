using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Label that shows information about a text box given by its TextBox property; subclasses
    /// hook the box in OnSetTextBox.
    /// </summary>
    public abstract class TextBoxInfoLabel : Label
    {
        public static readonly DependencyProperty TextBoxProperty =
            DependencyProperty.Register("TextBox", typeof(TextBox), typeof(TextBoxInfoLabel),
                new PropertyMetadata(null, TextBoxPropertyChangedCallback));

        public TextBox TextBox
        {
            get { return (TextBox)GetValue(TextBoxProperty); }
            set { SetValue(TextBoxProperty, value); }
        }

        private static void TextBoxPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBoxInfoLabel)?.OnSetTextBox(e.NewValue as TextBox);
        }

        /// <summary>
        /// Called with the new text box (null when it is cleared).
        /// </summary>
        protected abstract void OnSetTextBox(TextBox textBox);
    }
}
