/*
 * View where the customer enters an SMS verification code. Each typed character shows as a dot,
 * and when the sixth character arrives the code is checked through
 * CheckSMSVerificationCodeViewModel. A correct code closes the window; a wrong one clears the box,
 * so the dots collapse and entry starts again. The send button requests a new code and shows
 * errors as toasts. SetPageData must run first, since the view-model calls return early while the
 * model is null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

using System.Windows.Shapes;

using PeltaLin.UIKit;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;
using PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// WaittingCustomerInputVerificationCodePage.xaml 的交互逻辑
    /// </summary>
    public partial class WaittingCustomerInputVerificationCodeView : UserControlEx
    {
        private CheckSMSVerificationCodeViewModel _checkSMSVerificationCodeViewModel;

        public WaittingCustomerInputVerificationCodeView()
        {
            InitializeComponent();
        }

        public void SetPageData(CheckSMSVerificationCodeViewModel checkSMSVerificationCodeViewModel)
        {
            _checkSMSVerificationCodeViewModel = checkSMSVerificationCodeViewModel;
            DataContext = _checkSMSVerificationCodeViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Each load starts from an empty code, which also resets the dots through the
            // text-changed handler.
            SMSVerificationCodeTextBox.Clear();

            SMSVerificationCodeTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
        }

        protected override void OnUnloaded()
        {
            // Removes the behavior attached in OnLoaded, so a later load attaches a fresh one.
            SMSVerificationCodeTextBox.ClearBehaviors();
        }

        private void SMSVerificationCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            var textLength = string.IsNullOrEmpty(textBox.Text) ? 0 : textBox.Text.Length;
            // Dots are added but never removed, so the container grows to the longest code typed.
            // For example, typing 6 characters then deleting to 3 leaves six Ellipses with the
            // last three collapsed.
            if (DotContainer.Children.Count < textLength)
            {
                var missingCount = textLength - DotContainer.Children.Count;
                for (int i = 0; i < missingCount; i++)
                {
                    DotContainer.Children.Add(new Ellipse());
                }
            }

            int index = 1;
            foreach (var item in DotContainer.Children.OfType<Ellipse>())
            {
                if (index <= textLength)
                {
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                }

                index++;
            }

            // Only a length of exactly 6 triggers the check; a code pasted in longer than that
            // does not.
            if (textLength == 6)
            {
                CheckSMSVerificationCode();
            }
        }

        private void CheckSMSVerificationCode()
        {
            if (_checkSMSVerificationCodeViewModel == null)
            {
                return;
            }

            LoadingView.Show(LocalizeExtensions.Localize("校验中...", "PeltaLin.PaymentModule"), null, "Theme.LoadingControl.Style1");

            _checkSMSVerificationCodeViewModel.CheckSMSVerificationCodeAsync((result) =>
            {
                // After the check completes, the outcome is read from the view model's ErrorInfo
                // and IsCorrect.
                LoadingView.Close();

                if (!string.IsNullOrEmpty(_checkSMSVerificationCodeViewModel.ErrorInfo))
                {
                    ShowToast(_checkSMSVerificationCodeViewModel.ErrorInfo);
                }

                if (_checkSMSVerificationCodeViewModel.IsCorrect)
                {
                    CloseWindow();
                }
                else
                {
                    // Clearing the text runs SMSVerificationCodeTextChanged again with length 0,
                    // which hides every dot for the next attempt.
                    SMSVerificationCodeTextBox.Text = "";
                }
            });
        }

        private void SendSMSVerificationCodeClick(object sender, RoutedEventArgs e)
        {
            if (_checkSMSVerificationCodeViewModel == null)
            {
                return;
            }

            var btn = sender as LoadingButton;
            if (btn == null)
            {
                return;
            }

            // The label switches to the resend text, and the code box is emptied before the
            // request so earlier digits are dropped.
            btn.Content = LocalizeExtensions.Localize("重新获取", "PeltaLin.PaymentModule");
            SMSVerificationCodeTextBox.Text = "";
            btn.IsProcessing = true;
            _checkSMSVerificationCodeViewModel.SendSMSVerificationCodeAsync((success) =>
            {
                if (!success)
                {
                    string err = _checkSMSVerificationCodeViewModel.ErrorInfo;
                    if (!string.IsNullOrEmpty(err))
                    {
                        ShowToast(err);
                        // Only an insufficient-SMS-balance error restores the original get-code
                        // label; other errors keep the resend label.
                        if (err.Contains(LocalizeExtensions.Localize("短信余额不足", "PeltaLin.PaymentModule")))
                        {
                            btn.Content = LocalizeExtensions.Localize("获取验证码", "PeltaLin.PaymentModule"); //把按钮文字改回“获取验证码”
                        }
                    }

                    // Only a failed send turns processing off in this callback; after a success
                    // the button stays processing here.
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

            // When Toast is null nothing is shown; otherwise the message stays for three seconds.
            Toast?.Show(msg, TimeSpan.FromSeconds(3.0), "Theme.ToastPresenter.IconTextStyle1", null);
        }

        private void DotContainerMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            Keyboard.Focus(SMSVerificationCodeTextBox);
        }
    }
}
