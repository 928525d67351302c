/*
 * Code-behind for the recharge payment page. On load it takes the RechargeCardPayViewModel from
 * DataContext, registers the page as that model's navigation service, and moves the model's
 * payment-methods panel into a placeholder on this page. The rest are UI handlers: they focus and
 * select the amount fields, require cashier authorization once before gift-amount keystrokes are
 * accepted, edit the remark through a raised dialog event, and keep the amount boxes to numeric
 * input.
 */
using PeltaLin.CameraControl;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.Auth;
using PosTouch.ViewModels.Customers.RechargeCard;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard.Pay
{
    /// <summary>
    /// RechargePayPage.xaml 的交互逻辑
    /// </summary>
    public partial class RechargePayPage : WindowPage
    {
        private RechargeCardPayViewModel tempViewModel;
        /// <summary>
        /// Starts false and becomes true after the first successful cashier authorization. It stays
        /// true for the life of this page, so later keystrokes skip the check.
        /// </summary>
        private bool EnableRechargeGiftAmuntEdit = false;
        public RechargePayPage()
        {
            InitializeComponent();
        }
        protected override void OnLoaded()
        {
            // tempViewModel is only assigned inside this branch, and the remark handler reads it.
            if (DataContext is RechargeCardPayViewModel)
            {
                this.tempViewModel = (this.DataContext as RechargeCardPayViewModel);
                tempViewModel.NavigationWindowService = this;
                var _viewModel = this.DataContext as RechargeCardPayViewModel;
                var element = _viewModel.PaymentModuleProxy.PaymentMethodsPanel;

                // The panel is given a button width of 170 and left alignment before it is hosted
                // in the placeholder.
                element.SetValue(PaymentOptions.PaymentMethodButtonWidthProperty, 170d);
                element.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                PaymentMethodsPlaceholder.Children.Add(element);
            }
            base.OnLoaded();
        }

        /// <summary>
        /// 充值金额编辑
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TxtRechargeAmount.Focus();
            TxtRechargeAmount.SelectAll();
        }
        /// <summary>
        /// 赠送金额编辑
        /// </summary>
        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            TxtGiftAmount.Focus();
            TxtGiftAmount.SelectAll();
        }
        /// <summary>
        /// 赠送金额编辑权限验证
        /// </summary>
        private void TxtGiftAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.EnableRechargeGiftAmuntEdit == false)
            {
                // If authorization fails, marking the key event handled drops the keystroke, so
                // the gift amount does not change.
                if (!Authenticator.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.EnableRechargeGiftAmuntEdit, true, 1L)))
                {
                    e.Handled = true;
                }
                else
                    this.EnableRechargeGiftAmuntEdit = true;

            }

        }


        private void btnRemark_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The button is unchecked first. After the dialog it is checked only when a non-empty
            // remark exists, so its state reflects the remark rather than the click.
            btnRemark.IsChecked = false;

            var _remarkEditEvent = new EditDomainModuleArgs();
            _remarkEditEvent.ConfirmText = "确认";
            _remarkEditEvent.Title = "备注";
            _remarkEditEvent.ValidType = EditDomainValidEnum.Remark;
            _remarkEditEvent.GetText = tempViewModel.Remark;
            EditDomainModuleEvent.Current.RaiseEvent(_remarkEditEvent);
            // The remark is written back only when the dialog is confirmed. On cancel the previous
            // remark is kept.
            if (_remarkEditEvent.DialogResult == true)
            {
                tempViewModel.Remark = _remarkEditEvent.GetText;
            }
            btnRemark.IsChecked = !String.IsNullOrEmpty(tempViewModel.Remark);
        }

        // 输入框选择输入模式
        private void Txt_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var txt = sender as TextBox;
                if (txt == null)
                    return;

                // These settings are applied on every focus. They disable the input method and set
                // numeric bounds of -999999.99 to 999999.99 with an en-US input language.
                InputMethod.SetIsInputMethodEnabled(txt, false);
                TextBoxBaseExtension.SetNumberPropertyChanged(txt, true);
                TextBoxBaseExtension.SetMaxValue(txt, "999999.99");
                TextBoxBaseExtension.SetMinValue(txt, "-999999.99");
                TextBoxBaseExtension.SetDisableChangeInputMethod(txt, true);
                InputMethod.SetIsInputMethodEnabled(txt, false);
                InputLanguageManager.SetInputLanguage(txt, CultureInfo.GetCultureInfo("en-us"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("会员充值金额框设置默认语言区域失败！", ex);
            }
        }

        // 输入框输入文本之前
        private void Txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any input containing a character other than a digit, '.' or '-'. For example,
            // "5" passes and "a" is rejected. Only characters are checked here, not their order.
            var reg = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            e.Handled = reg.IsMatch(e.Text);
        }

        // 取消
        private void Button_Click_2(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes the window without applying anything.
            base.CloseWindow();
        }
    }
}
