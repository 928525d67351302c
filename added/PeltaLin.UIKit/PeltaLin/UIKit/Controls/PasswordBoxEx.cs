using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Password input (WPF's PasswordBox is sealed, so this control hosts one): Password, Clear
    /// and the PasswordChanged event reach the inner box, and focusing this control focuses it.
    /// </summary>
    public class PasswordBoxEx : ContentControl
    {
        private readonly PasswordBox _passwordBox = new PasswordBox();

        public PasswordBoxEx()
        {
            Content = _passwordBox;
            IsTabStop = false;
        }

        public string Password
        {
            get { return _passwordBox.Password; }
            set { _passwordBox.Password = value; }
        }

        public event RoutedEventHandler PasswordChanged
        {
            add { _passwordBox.PasswordChanged += value; }
            remove { _passwordBox.PasswordChanged -= value; }
        }

        public void Clear()
        {
            _passwordBox.Clear();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (e.OriginalSource == this)
            {
                _passwordBox.Focus();
            }
        }
    }
}
