/*
 * Mirrors a PasswordBox's Password into PasswordText, an attached string that binds two-way by
 * default. Setting the property hooks the box's PasswordChanged event. From then on, each typed
 * change writes the new password into PasswordText, which flows to the binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WPFControls
{
    public class PasswordBoxExtension : DependencyObject
    {
        public static readonly DependencyProperty PasswordTextProperty = DependencyProperty.RegisterAttached("PasswordText", typeof(string), typeof(PasswordBoxExtension), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, PasswordTextPropertyChangedCallback));

        /// <summary>
        /// This runs only on a value change, so a box whose PasswordText never leaves its default
        /// is never hooked. Removing before adding leaves one handler per box.
        /// </summary>
        private static void PasswordTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PasswordBox)
            {
                PasswordBox pbox = d as PasswordBox;
                pbox.PasswordChanged -= TBox_PasswordChanged;
                pbox.PasswordChanged += TBox_PasswordChanged;
            }
        }

        private static void TBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // SetCurrentValue keeps an existing binding in place, where SetValue would replace it.
            passwordBox.SetCurrentValue(PasswordTextProperty, passwordBox.Password);
        }



        public static void SetPasswordText(DependencyObject element, object value)
        {
            element.SetValue(PasswordTextProperty, value);
        }

        public static string GetPasswordText(DependencyObject element)
        {
            return (string)element.GetValue(PasswordTextProperty);
        }
    }
}
