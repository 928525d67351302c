/*
 * Window form of the password prompt: it mirrors the typed length as dots and runs the
 * CheckPasswordViewModel check on Enter, the same way the user-control version does. It closes
 * itself with DialogResult set to true both when the password is correct and when checking is no
 * longer allowed. The two cases therefore differ only in IsCorrect on the view model. The
 * auto-focus behavior added on load is removed when the window closes.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PeltaLin.PaymentModule.Views
{
    public partial class WaitingInputPasswordWindow : WindowEx
    {
        private CheckPasswordViewModel _checkPasswordViewModel;
        
        public WaitingInputPasswordWindow()
        {
            InitializeComponent();
            // Behavior cleanup is tied to the Closed event.
            this.Closed += new EventHandler(WaitingCustomerInputPasswordView_Closed);
        }
        
        private void WaitingCustomerInputPasswordView_Closed(object sender, EventArgs e)
        {
            PasswordTextBox.ClearBehaviors();
        }

        public void SetPageData(CheckPasswordViewModel checkPasswordViewModel)
        {
            this._checkPasswordViewModel = checkPasswordViewModel;
            DataContext = _checkPasswordViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            this.PasswordTextBox.Clear();
            this.PasswordTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
        }

        private void PasswordTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Null or empty text yields zero, which collapses every existing dot.
                int count = string.IsNullOrEmpty(textBox.Text) ? 0 : textBox.Text.Length;
                if (DotContainer.Children.Count < count)
                {
                    int missing = count - DotContainer.Children.Count;
                    for (int i = 0; i < missing; i++)
                    {
                        DotContainer.Children.Add(new Ellipse());
                    }
                }
                int num2 = 1;
                // Dots past the text length are collapsed rather than removed, so the container
                // only grows, up to the longest entry typed.
                foreach (var ellipse in DotContainer.Children.OfType<Ellipse>())
                {
                    if (num2 <= count)
                    {
                        ellipse.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ellipse.Visibility = Visibility.Collapsed;
                    }
                    num2++;
                }
            }
        }

        private void PasswordTextBoxPressEnter(object sender, EventArgs e)
        {
            // SetPageData must have run first; Enter is ignored while checking is not allowed.
            if (_checkPasswordViewModel.AllowCheckPassword)
            {
                _checkPasswordViewModel.CheckPasswordCommand.Execute(null);
                if (!string.IsNullOrEmpty(_checkPasswordViewModel.ErrorInfo))
                {
                    ShowToast(_checkPasswordViewModel.ErrorInfo);
                }
                if (_checkPasswordViewModel.IsCorrect)
                {
                    DialogResult = true;
                    this.Close();
                }
                else if (!_checkPasswordViewModel.AllowCheckPassword)
                {
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    // Clearing the box keeps the window open for another attempt and collapses the
                    // dots through PasswordTextChanged.
                    PasswordTextBox.Text = "";
                }
            }
        }

        private void ShowToast(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // Shown for three seconds with the named toast style; if Toast is null, nothing is
            // shown.
            Toast?.Show(msg, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
        }
    }
}
