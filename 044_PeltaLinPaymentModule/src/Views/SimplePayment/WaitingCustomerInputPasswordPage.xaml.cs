/*
 * Shows a window page where the customer enters a password, with one dot shown per typed
 * character. Pressing Enter runs the view model's check command. A correct password closes the
 * window and calls OnCheckPasswordCompleted. A wrong one clears the box and, when there is an
 * error message, shows a three-second toast. After the toast, the same close-and-callback path
 * runs if the view model no longer allows checking.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using PeltaLin.UIKit.Controls;
using System.Windows.Threading;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    public partial class WaitingCustomerInputPasswordPage : WindowPage
    {
        private CheckPasswordViewModel _checkPasswordViewModel;

        public WaitingCustomerInputPasswordPage()
        {
            InitializeComponent();
        }

        public void SetPageData(CheckPasswordViewModel checkPasswordViewModel)
        {
            _checkPasswordViewModel = checkPasswordViewModel;
            this.DataContext = checkPasswordViewModel;
        }

        /// <summary>
        /// Runs after the window closes, both on success and when checking is locked after an
        /// error; it may be null.
        /// </summary>
        public Action OnCheckPasswordCompleted { get; set; }

        private void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Ellipses are added until there is one per character and are never removed;
                // extras are collapsed. For example, typing 4 characters and then deleting 2
                // leaves 4 ellipses with the first 2 visible.
                var length = string.IsNullOrEmpty(textBox.Text) ? 0 : textBox.Text.Length;
                if (DotContainer.Children.Count < length)
                {
                    for (int i = DotContainer.Children.Count; i < length; i++)
                    {
                        DotContainer.Children.Add(new Ellipse());
                    }
                }
                var index = 1;
                foreach (Ellipse ellipse in DotContainer.Children.OfType<Ellipse>())
                {
                    if (index <= length)
                    {
                        ellipse.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ellipse.Visibility = Visibility.Collapsed;
                    }
                    index++;
                }
            }
        }

        void PasswordTextBoxPressEnter(object sender, EventArgs e)
        {
            // Once AllowCheckPassword is false, Enter does nothing at all.
            if (_checkPasswordViewModel.AllowCheckPassword)
            {
                _checkPasswordViewModel.CheckPasswordCommand.Execute(null);
                if (_checkPasswordViewModel.IsPasswordCorrect)
                {
                    this.CloseWindow();
                    if (this.OnCheckPasswordCompleted != null)
                    {
                        this.OnCheckPasswordCompleted();
                    }
                    return;
                }
                // The lock is re-checked only after the toast ends, so the customer sees the error
                // for 3 seconds before the window closes.
                if (!string.IsNullOrEmpty(_checkPasswordViewModel.ErrorInfo))
                {
                    Action onToastComplete = () =>
                    {
                        if (!_checkPasswordViewModel.AllowCheckPassword)
                        {
                            this.CloseWindow();
                            if (this.OnCheckPasswordCompleted != null)
                            {
                                this.OnCheckPasswordCompleted();
                            }
                        }
                    };
                    Toast.Show(TimeSpan.FromSeconds(3), onToastComplete);
                }
                // Reached after any failed attempt, whether or not an error message was shown.
                PasswordTextBox.Text = "";
            }
        }
    }
}
