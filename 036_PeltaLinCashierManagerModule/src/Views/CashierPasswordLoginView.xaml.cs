/*
 * Code-behind for the cashier number and password login form, tied to a CashierLoginViewModel
 * taken from DataContext on load. It listens to the view model's property changes while loaded
 * and, when the login mode or the password-login switch changes, moves keyboard focus to the right
 * box. Enter runs the login command, and password changes are pushed to the view model by hand. A
 * link switches to phone-code login, and in the baking industry a button asks the enclosing
 * CashierLoginPage to show the on-screen keyboard.
 */
using PeltaLin.CashierManagerModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PeltaLin.CashierManagerModule.Views
{
    /// <summary>
    /// CashierPasswordLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class CashierPasswordLoginView : UserControlEx
    {
        /// <summary>
        /// Set on load and cleared on unload; every handler checks it for null, so events after
        /// unload do nothing.
        /// </summary>
        CashierLoginViewModel _cashierLoginViewModel;

        public CashierPasswordLoginView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            _cashierLoginViewModel = DataContext as CashierLoginViewModel;
            if (_cashierLoginViewModel != null)
            {
                // Removing before adding keeps a single subscription if Loaded fires more than
                // once.
                _cashierLoginViewModel.PropertyChanged -= CashierLoginViewModelPropertyChangedHandler;
                _cashierLoginViewModel.PropertyChanged += CashierLoginViewModelPropertyChangedHandler;
            }
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();

            if (_cashierLoginViewModel != null)
            {
                _cashierLoginViewModel.PropertyChanged -= CashierLoginViewModelPropertyChangedHandler;
                _cashierLoginViewModel = null;
            }
        }

        void CashierLoginViewModelPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CashierLoginViewModel.UsePhoneVerificationCodeLogin) ||
                e.PropertyName == nameof(CashierLoginViewModel.EnableCashierPasswordLogin))
            {
                UpdateCaretPosition();
            }
        }

        private void LoginKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Enter键直接登录
            if (e.Key == Key.Return && _cashierLoginViewModel != null && _cashierLoginViewModel.LoginCommand.CanExecute(null))
            {
                _cashierLoginViewModel.LoginCommand.Execute(null);
                e.Handled = true;
            }
        }

        private void PasswordChangedHandler(object sender, RoutedEventArgs e)
        {
            // Pushed by hand on every change because the password box's Password property is not
            // bindable.
            if (_cashierLoginViewModel != null) _cashierLoginViewModel.Password = PasswordInputBox.Password;
        }

        private void ChangeLoginModeClick(object sender, RoutedEventArgs e)
        {
            if (_cashierLoginViewModel != null)
            {
                // Switches the shared view model to phone verification login.
                _cashierLoginViewModel.UsePhoneVerificationCodeLogin = true;
            }
        }

        private void ShowKeyboardClick(object sender, RoutedEventArgs e)
        {
            // The on-screen keyboard is offered only in the baking industry.
            if (_cashierLoginViewModel == null || !_cashierLoginViewModel.IsBakingIndustry)
            {
                return;
            }

            var page = FindLoginPage();
            if (page != null)
            {
                page.ShowScreenKeyboard(this.CashierNumberInputBox);
            }
        }

        internal TextBoxEx KeyboardInputBox => this.CashierNumberInputBox;

        private CashierLoginPage FindLoginPage()
        {
            // Walks up the visual tree starting at this control; returns null when the view is not
            // hosted inside a CashierLoginPage.
            for (DependencyObject parent = this; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is CashierLoginPage page)
                {
                    return page;
                }
            }
            return null;
        }

        private void UpdateCaretPosition()
        {
            if (this.IsLoaded)
            {
                // Queued at Input priority so focus moves after the layout and visibility changes
                // caused by the property change; the loaded and visible state is checked again
                // when it runs.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.IsLoaded && this.Visibility == Visibility.Visible)
                    {
                        // With a cashier number already typed, focus goes straight to the
                        // password.
                        if (!String.IsNullOrEmpty(CashierNumberInputBox.Text))
                        {
                            Keyboard.Focus(PasswordInputBox);
                        }
                        else
                        {
                            Keyboard.Focus(CashierNumberInputBox);
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
        }
    }
}
