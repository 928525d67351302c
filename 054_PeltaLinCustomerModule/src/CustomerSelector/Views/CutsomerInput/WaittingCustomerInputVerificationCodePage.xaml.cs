/*
 * Drives an SMS verification-code page bound to a CheckSMSVerificationCodeViewModel. Each change
 * in SMSVerificationCodeTextBox updates the Ellipse dots in DotContainer. Reaching exactly six
 * characters starts the asynchronous check, whose callback either closes the window on a correct
 * code or clears the box. The send button asks the view model to send a code and resets itself
 * only when sending fails. Clicking the dots returns keyboard focus to the code box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput;

namespace PeltaLin.CustomerModule.CustomerSelector.Views.CutsomerInput
{
    /// <summary>
    /// WaittingCustomerInputVerificationCodePage.xaml 的交互逻辑
    /// </summary>
    public partial class WaittingCustomerInputVerificationCodePage : WindowPage
    {
        /// <summary>
        /// Set only by the second constructor; the handlers return early while it is null.
        /// </summary>
        private CheckSMSVerificationCodeViewModel _checkSMSVerificationCodeViewModel;

        public WaittingCustomerInputVerificationCodePage()
        {
            InitializeComponent();
        }

        public WaittingCustomerInputVerificationCodePage(CheckSMSVerificationCodeViewModel checkSMSVerificationCodeViewModel)
        {

            InitializeComponent();
            _checkSMSVerificationCodeViewModel = checkSMSVerificationCodeViewModel;
            this.DataContext = _checkSMSVerificationCodeViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Clearing before attaching the focus behavior makes each load start empty, with every
            // dot collapsed.
            this.SMSVerificationCodeTextBox.Clear();
            this.SMSVerificationCodeTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
        }

        protected override void OnUnloaded()
        {
            this.SMSVerificationCodeTextBox.ClearBehaviors();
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
                // With 6 ellipses and 2 digits typed, ellipses 1 and 2 show and 3 to 6 collapse.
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

                // The check fires on the change that makes the length exactly 6. Deleting to 5 and
                // retyping a digit fires it again, while the callback's clearing to 0 does not.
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
            if (_checkSMSVerificationCodeViewModel is null)
            {
                return;
            }
            // The loading view is closed first thing in the callback, so it goes away on both
            // outcomes.
            this.LoadingView.Show("校验中...");
            _checkSMSVerificationCodeViewModel.CheckSMSVerificationCodeAsync(result =>
            {
                LoadingView.Close();
                if (!string.IsNullOrEmpty(_checkSMSVerificationCodeViewModel.ErrorInfo))
                {
                    this.ShowToast(_checkSMSVerificationCodeViewModel.ErrorInfo);
                }
                if (_checkSMSVerificationCodeViewModel.IsCorrect)
                {
                    this.CloseWindow();
                }
                else
                {
                    // Clearing raises TextChanged with length 0, which collapses all dots for a
                    // fresh attempt.
                    this.SMSVerificationCodeTextBox.Text = "";
                }
            });
        }

        private void SendSMSVerificationCodeClick(object sender, RoutedEventArgs e)
        {
            if (_checkSMSVerificationCodeViewModel is null)
            {
                return;
            }
            var btn = sender as LoadingButton;
            if (btn is null)
            {
                return;
            }
            // The caption switches to the resend text and the code box is emptied before the send
            // starts.
            btn.Content = "重新获取";
            this.SMSVerificationCodeTextBox.Text = "";
            btn.IsProcessing = true;
            // Success leaves the button processing; only a failure clears IsProcessing. An error
            // mentioning insufficient SMS balance also restores the original get-code caption.
            _checkSMSVerificationCodeViewModel.SendSMSVerificationCodeAsync((success) =>
            {
                if (!success)
                {
                    var errInfo = _checkSMSVerificationCodeViewModel.ErrorInfo;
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
            // Clicking the dot row moves keyboard focus to the code box, so typing keeps feeding
            // TextChanged.
            Keyboard.Focus(this.SMSVerificationCodeTextBox);
        }
    }
}
