/*
 * Drives a password-entry page bound to a CheckPasswordViewModel. Each text change in
 * PasswordTextBox updates a row of Ellipse dots in DotContainer. Pressing Enter runs the view
 * model's check command, then reads ErrorInfo, IsCorrect and AllowCheckPassword to show a toast,
 * close the window, or clear the box for another try. OnLoaded attaches a keyboard-focus behavior
 * that OnUnloaded removes.
 */
using System;
using System.Linq;
using System.Windows.Shapes;
using System.Windows.Threading;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput;

namespace PeltaLin.CustomerModule.CustomerSelector.Views.CutsomerInput
{
    /// <summary>
    /// WaitingCustomerInputPasswordPage.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingCustomerInputPasswordPage : WindowPage
    {
        // ViewModels
        private CheckPasswordViewModel _checkPasswordViewModel;

        /// <summary>
        /// Builds only the XAML tree; no view model is stored or set as DataContext here.
        /// </summary>
        public WaitingCustomerInputPasswordPage()
        {
            InitializeComponent();
        }

        public WaitingCustomerInputPasswordPage(CheckPasswordViewModel checkPasswordViewModel)
        {
            InitializeComponent();
            // The field is kept for the Enter handler, which calls the view model directly rather
            // than through bindings.
            _checkPasswordViewModel = checkPasswordViewModel;
            this.DataContext = _checkPasswordViewModel;
        }


        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Clearing before attaching the focus behavior makes each load start with an empty box
            // and no visible dots.
            PasswordTextBox.Clear();
            PasswordTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
        }

        protected override void OnUnloaded()
        {
            PasswordTextBox.ClearBehaviors();
        }

        /// <summary>
        /// 点的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                var length = string.IsNullOrEmpty(tb.Text) ? 0 : tb.Text.Length;
                if (DotContainer.Children.Count < length)
                {
                    for (int i = 0; i < length -DotContainer.Children.Count; i++)
                    {
                        DotContainer.Children.Add(new Ellipse());
                    }
                }
                // Index is 1-based. With 6 ellipses and 3 characters, ellipses 1 to 3 are shown
                // and 4 to 6 collapsed; ellipses are never removed, only hidden.
                int index = 1;
                foreach (var ellipse in DotContainer.Children.OfType<Ellipse>())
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

        private void PasswordTextBoxPressEnter(object sender, EventArgs e)
        {
            // Enter does nothing once the view model stops allowing checks.
            if (this._checkPasswordViewModel.AllowCheckPassword)
            {
                this._checkPasswordViewModel.CheckPasswordCommand.Execute(null);
                if (!string.IsNullOrEmpty(this._checkPasswordViewModel.ErrorInfo))
                {
                    this.ShowToast(this._checkPasswordViewModel.ErrorInfo);
                }
                if (this._checkPasswordViewModel.IsCorrect)
                {
                    this.CloseWindow();
                    return;
                }
                // A wrong password that turns AllowCheckPassword off also closes the window;
                // otherwise the box is cleared for a retry.
                if (!this._checkPasswordViewModel.AllowCheckPassword)
                {
                    this.CloseWindow();
                    return;
                }
                this.PasswordTextBox.Text = ""; // 清空密码输入框
            }
        }

        private void ShowToast(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // Empty messages were skipped above. The toast stays for three seconds and is skipped
            // if Toast is null.
            Toast?.Show(msg, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
        }
    }
}
