/*
 * Runs a customer validation page whose tabs offer password entry (index 0), an SMS code (index 1)
 * and a scanned customer number (index 2), all working against the CustomerValidateViewModel taken
 * from DataContext. Focus is steered by moving an AutoGetKeyboardFocusBehavior among txtPassword,
 * SMSVerificationCodeTextBox and ScanCodeTbx. OnLoaded picks a box from HasPassword and HasTel,
 * the tab PreviewMouseDown handlers move the behavior on click, and OnUnloaded strips all three.
 * The SMS box shows typed digits as dots and auto-checks at six characters; password and scan
 * inputs are checked on Enter, and a successful check closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using PeltaLin.CustomerModule.CustomerSelector.ViewModels;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
    /// <summary>
    /// ValidateCustomerPage.xaml 的交互逻辑
    /// </summary>
    public partial class ValidateCustomerPage : WindowPage
    {
        public ValidateCustomerPage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            this.txtPassword.Clear();
            // The password box is cleared and given the focus behavior first; the branch below
            // moves that behavior elsewhere when the customer has no password.
            this.txtPassword.AddBehavior(new AutoGetKeyboardFocusBehavior());
            var viewModel = this.DataContext as CustomerValidateViewModel;
            if (viewModel != null && !viewModel.HasPassword)
            {
                if (viewModel.HasPassword)
                {
                    this.tabControl.SelectedIndex = 0;
                    this.SMSVerificationCodeTextBox.ClearBehaviors();
                    this.ScanCodeTbx.ClearBehaviors();
                    this.txtPassword.AddBehavior(new AutoGetKeyboardFocusBehavior());
                }
                else if (viewModel.HasTel)
                {
                    // Without a password, a customer with a phone number lands on the SMS tab
                    // (index 1), and the password box's behavior is removed.
                    this.tabControl.SelectedIndex = 1;
                    this.txtPassword.ClearBehaviors();
                    this.ScanCodeTbx.ClearBehaviors();
                    this.SMSVerificationCodeTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());

                }
                else
                {
                    // With neither a password nor a phone number, the scan tab (index 2) takes
                    // focus.
                    this.tabControl.SelectedIndex = 2;
                    this.txtPassword.ClearBehaviors();
                    this.SMSVerificationCodeTextBox.ClearBehaviors();
                    this.ScanCodeTbx.AddBehavior(new AutoGetKeyboardFocusBehavior());
                }
            }


        }
            

        protected override void OnUnloaded()
        {
            // Removes whichever focus behaviors the load or the tab clicks attached.
            this.SMSVerificationCodeTextBox.ClearBehaviors();
            this.txtPassword.ClearBehaviors();
            this.ScanCodeTbx.ClearBehaviors();
        }

        /// <summary>
        /// 点的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SMSVerificationCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                var length = string.IsNullOrEmpty(tb.Text) ? 0 : tb.Text.Length;
                if (DotContainer.Children.Count < length)
                {
                    for (int i = 0; i < length - DotContainer.Children.Count; i++)
                    {
                        DotContainer.Children.Add(new Ellipse());
                    }
                }
                // Same dot scheme as the other pages: ellipse n is visible while n is at most the
                // text length.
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

                // Six characters trigger the check at once; clearing the box in the callback
                // resets the length to 0.
                if (length == 6)
                {
                    this.CheckSMSVerificationCode();
                }
            }


        }
        /// <summary>
        /// 输入6位短信验证码后直接核对
        /// </summary>
        private void CheckSMSVerificationCode()
        {
            // The view model is read from DataContext on every call, so there is no stored field
            // to keep in sync.
            var vm = this.DataContext as CustomerValidateViewModel;
            if (vm is null)
            {
                return;
            }
            this.LoadingView.Show("校验中...");
            // The loading view closes before the result is read, on success and failure alike.
            vm.CheckSMSVerificationCodeAsync(result =>
            {
                LoadingView.Close();
                if (!string.IsNullOrEmpty(vm.ErrorInfo))
                {
                    this.ShowToast(vm.ErrorInfo);
                }
                if (vm.IsCorrect)
                {
                    this.CloseWindow();
                }
                else
                {
                    this.SMSVerificationCodeTextBox.Text = "";
                }
            });
        }

        private void SendSMSVerificationCodeClick(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as CustomerValidateViewModel;
            if (vm is null)
            {
                return;
            }
            var btn = sender as LoadingButton;
            if (btn is null)
            {
                return;
            }
            // The caption becomes the resend text and the box is cleared before sending.
            btn.Content = "重发验证码";
            this.SMSVerificationCodeTextBox.Text = "";
            btn.IsProcessing = true;
            // Only a failed send clears IsProcessing; an error mentioning insufficient SMS balance
            // also restores the get-code caption.
            vm.SendSMSVerificationCodeAsync((success) =>
            {
                if (!success)
                {
                    var errInfo = vm.ErrorInfo;
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        this.ShowToast(errInfo);
                        if (errInfo.Contains("短信余额不足"))
                        {
                            btn.Content = "获取验证码";
                        }
                    }
                    btn.IsProcessing = false;
                }
            });
        }

        private void ShowToast(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            Toast?.Show(msg, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
        }

        private void DotContainerMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Clicking the dots refocuses the SMS code box.
            Keyboard.Focus(SMSVerificationCodeTextBox);
        }

        private void PasswordBoxEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            CustomerValidateViewModel viewModel = this.DataContext as CustomerValidateViewModel;
            // On Return the password command runs and IsSuccessful is read right after it returns.
            // Marking the key handled stops the Return from being processed further as a key
            // press.
            if (e.Key == Key.Return)
            {
                viewModel.CheckPasswordCommand.Execute(null);
                if (viewModel.IsSuccessful)
                {
                    this.CloseWindow();
                }
                e.Handled = true;
            }
        }

        private void ScanCodeTbx_PressEnter(object sender, EventArgs e)
        {
            var tbx = sender as TextBox;
            if (tbx != null)
            {
                // Read-only scan boxes are ignored.
                if (!tbx.IsReadOnly)
                {
                    btnLoading.Visibility = Visibility.Visible;
                    btnLoading.IsProcessing = true;
                    var viewModel = this.DataContext as CustomerValidateViewModel;
                    // The text is copied into CustomerNumber first. btnLoading is shown around the
                    // command and collapsed right after Execute returns.
                    viewModel.CustomerNumber = tbx.Text;
                    viewModel.CheckCustomerCommand.Execute(null);
                    btnLoading.Visibility = Visibility.Collapsed;
                    // ShowToast ignores an empty ErrorInfo, so no success check is needed before
                    // calling it.
                    ShowToast(viewModel.ErrorInfo);
                    if (viewModel.IsSuccessful)
                    {
                        this.CloseWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Moves focus to the scan box. Unless it already has focus, the behaviors leave the other
        /// two boxes, and the scan box is cleared and given the focus behavior, so only it
        /// auto-takes focus.
        /// </summary>
        private void TabItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.ScanCodeTbx.IsFocused)
            {
                this.SMSVerificationCodeTextBox.ClearBehaviors();
                this.txtPassword.ClearBehaviors();
                this.ScanCodeTbx.Clear();
                this.ScanCodeTbx.AddBehavior(new AutoGetKeyboardFocusBehavior());
            }
        }

        private void TabItem_PreviewMouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // Same reset for the password box; it is skipped when the box already has focus, so
            // its text is kept.
            if (!this.txtPassword.IsFocused)
            {
                this.SMSVerificationCodeTextBox.ClearBehaviors();
                this.ScanCodeTbx.ClearBehaviors();
                this.txtPassword.Clear();
                this.txtPassword.AddBehavior(new AutoGetKeyboardFocusBehavior());
            }
        }

        private void TabItem_PreviewMouseDown_2(object sender, MouseButtonEventArgs e)
        {
            // Same reset for the SMS code box, skipped while it has focus.
            if (!this.SMSVerificationCodeTextBox.IsFocused)
            {
                this.txtPassword.ClearBehaviors();
                this.ScanCodeTbx.ClearBehaviors();
                this.SMSVerificationCodeTextBox.Clear();
                this.SMSVerificationCodeTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
            }
        }
    }
}
