using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The dialogs the payment methods, the refund and the page's components open over the payment
    /// window. Written from their callers in this module: each shows the page of its job with the
    /// caller's view model and reports what the cashier chose; the Close* members close the dialog a
    /// view model finished with.
    /// </summary>
    public partial class PaymentViewController
    {
        private WindowPage _selectDepositPage;

        /// <summary>The window of the payment method list (null while it is not open).</summary>
        public INavigationWindowService SelectPaymentMethodWindowService { get; protected set; }

        /// <summary>The window of the refund method list (null while it is not open).</summary>
        public INavigationWindowService SelectRefundMethodWindowService { get; protected set; }

        /// <summary>The window of the member points payment (null while it is not open).</summary>
        public INavigationWindowService UseCustomerPointsWindowService { get; protected set; }

        /// <summary>Shows the page and keeps the window service of its window.</summary>
        protected bool? ShowDialog(WindowPage page, out INavigationWindowService windowService)
        {
            if (PaymentWindowService != null && !PaymentWindowService.IsWindowClosed())
            {
                return PaymentWindowService.ShowChildWindow(page, true, out windowService);
            }
            return NavigationWindowService.ShowDialogWindow(page, OwnerHandle, out windowService);
        }

        protected static MessageBoxResult ShowDialogResult(PaymentViewController controller, WindowPage page)
        {
            controller.ShowDialog(page);
            return page.DialogResult;
        }

        #region payment methods

        public void OpenSelectDepositDialog(DepositPaymentViewModel depositPaymentViewModel)
        {
            var page = new SelectDepositPage();
            page.SetPageData(depositPaymentViewModel);
            _selectDepositPage = page;
            ShowDialog(page);
            _selectDepositPage = null;
        }

        public void CloseSelectDepositDialog()
        {
            CloseDialog(ref _selectDepositPage);
        }

        /// <summary>Asks the member's prepaid card password; true when it was entered right.</summary>
        public bool CheckPrepaidCardPassword(CheckPasswordViewModel checkPasswordViewModel)
        {
            return CheckCustomerPassword(checkPasswordViewModel);
        }

        /// <summary>Asks the member's password (the member balance and prepaid card payments).</summary>
        internal virtual bool CheckCustomerPassword(string password)
        {
            return CheckCustomerPassword(new CheckPasswordViewModel(password));
        }

        private bool CheckCustomerPassword(CheckPasswordViewModel checkPasswordViewModel)
        {
            var window = new WaitingInputPasswordWindow();
            window.SetPageData(checkPasswordViewModel);
            if (PaymentWindowService?.CurrentWindow != null && !PaymentWindowService.IsWindowClosed())
            {
                window.Owner = PaymentWindowService.CurrentWindow;
            }
            window.ShowDialog();
            return checkPasswordViewModel.IsPasswordCorrect;
        }

        /// <summary>
        /// The third-party pay server asks for the payer's password (0) or a verification code (1, 2):
        /// the input, or null when the cashier gave none.
        /// </summary>
        public string CheckThirdPayPassword(int type)
        {
            var viewModel = new ViewModel.ThirdPayVerifyCodeOrPasswordViewModel(type == 1 ? "验证码".Localize() : "支付密码".Localize());
            var window = new WaitingInputPasswordWindow();
            window.SetPageData(viewModel);
            window.ShowDialog();
            return viewModel.IsCorrect ? viewModel.InputPassword : null;
        }

        /// <summary>
        /// The travelling guest the scan found: the member the guest already is, else the invitation
        /// to register (its code is printed on the receipt); the member, or null.
        /// </summary>
        public Customer OpenRecommendCustomerRegisterDialog(RecommendCustomerRegisterViewModel recommendCustomerRegisterViewModel)
        {
            if (recommendCustomerRegisterViewModel.CustomerHasExist == true)
            {
                return recommendCustomerRegisterViewModel.Customer;
            }
            if (!string.IsNullOrEmpty(recommendCustomerRegisterViewModel.InviteInfo))
            {
                ShowMessage(recommendCustomerRegisterViewModel.InviteInfo);
            }
            return recommendCustomerRegisterViewModel.Customer;
        }

        /// <summary>Asks the cashier to pay with the code the camera recognised; true to pay.</summary>
        public bool ConfrimPaymentInfoOnRecognizedQRCode(PaymentPageViewModel paymentPageViewModel, string message)
        {
            var page = new ConfirmPaymentInfoPage();
            page.SetPageData(paymentPageViewModel);
            page.Title = message;
            ShowDialog(page);
            return page.DialogResult == MessageBoxResult.OK || page.DialogResult == MessageBoxResult.Yes;
        }

        public void OpenRecommendSetPaymentMethodDialog(IPayment frequentlyUsedPaymentMethod, int recentDays)
        {
            var page = new RecommendSetPaymentMethodPage(frequentlyUsedPaymentMethod?.PaymentName, recentDays);
            ShowDialog(page);
        }

        #endregion

        #region discounts and member

        public void OpenBrowser(WebPageInfo webPageInfo)
        {
            if (webPageInfo == null)
            {
                return;
            }
            var window = new WebViewWindow(webPageInfo);
            window.Show();
        }

        #endregion

        #region paying and refunding

        private RefundProcessWindow _refundProcessWindow;

        /// <summary>Shows the refund methods of the page.</summary>
        public void OpenSelectRefundMethodDialog()
        {
            var page = new SelectOperateMethodPage();
            page.SetData(PaymentPageViewModel?.SelectRefundMethodViewModel);
            INavigationWindowService windowService;
            ShowDialog(page, out windowService);
            SelectRefundMethodWindowService = null;
        }

        /// <summary>Shows the refund window until the refund process closes it.</summary>
        public void WaittingRefund(IRefundProcess refundProcess)
        {
            var window = new RefundProcessWindow();
            window.SetData(refundProcess);
            if (PaymentWindowService?.CurrentWindow != null && !PaymentWindowService.IsWindowClosed())
            {
                window.Owner = PaymentWindowService.CurrentWindow;
            }
            _refundProcessWindow = window;
            window.ShowDialog();
            _refundProcessWindow = null;
        }

        public void CloseRefundProcessWindow()
        {
            var window = _refundProcessWindow;
            _refundProcessWindow = null;
            window?.Close();
        }

        public void OpenRefundCompletedDialog(IRefundProcess refundProcess)
        {
            var window = new RefundCompletedWindow();
            window.SetData(refundProcess);
            window.ShowDialog();
        }

        /// <summary>A refund method failed: the cashier picks another method (its code) or gives up (null).</summary>
        internal int? ShowRefundFailedWindow(MultiRefund multiRefund)
        {
            var window = new RefundFailedWindow();
            window.SetData(multiRefund);
            window.ShowDialog();
            return window.SelectedAlternativeRefundMethod;
        }

        internal void OpenPaidPaymentsRefundDialog(PaidPaymentsPaymentViewModel paidPaymentsPaymentViewModel)
        {
            var page = new PaidPaymentsRefundPage();
            page.SetPageData(paidPaymentsPaymentViewModel);
            _paidPaymentsRefundPage = page;
            ShowDialog(page);
            _paidPaymentsRefundPage = null;
        }

        internal void OpenInputRefundAmountDialog(PaidPaymentViewModel paidPaymentViewModel)
        {
            var page = new InputRefundAmountPage();
            page.SetPageData(paidPaymentViewModel);
            ShowDialog(page);
        }

        public void OpenChangeOrderPaidPaymentsRefundDialog(ChangeOrderPaidPaymentsPaymentViewModel viewModel)
        {
            var page = new ChangeOrderPaidPaymentsRefundPage();
            page.SetPageData(viewModel);
            ShowDialog(page);
        }

        public void OpenChangeOrderInputRefundAmountDialog(ChangeOrderRefundablePaymentItemViewModel viewModel)
        {
            var page = new ChangeOrderInputRefundAmountPage();
            page.SetPageData(viewModel);
            ShowDialog(page);
        }

        /// <summary>Shows the coupons of the original order to refund; Yes when the cashier confirmed a choice.</summary>
        public MessageBoxResult OpenConsumedCouponsRefundDialog(ChangeOrderConsumedCouponsViewModel viewModel)
        {
            var page = new ConsumedCouponsRefundPage();
            page.SetPageData(viewModel);
            // the page closes with OK once coupons were ticked
            var result = ShowDialogResult(this, page);
            return result == MessageBoxResult.OK ? MessageBoxResult.Yes : result;
        }

        public void OpenObbeVanMaiDanScanDialog(ObbeVanMaiDanPaymentViewModel paymentViewModel)
        {
            var page = new ObbeVanMaiDanScanPage();
            page.SetPageData(paymentViewModel);
            ShowDialog(page);
        }

        public bool OpenObbeVanMaiDanConfirmDialog(ObbeVanMaiDanPaymentViewModel paymentViewModel)
        {
            var page = new ObbeVanMaiDanConfirmPage();
            page.SetPageData(paymentViewModel);
            ShowDialog(page);
            return page.IsConfirm == true;
        }

        public void OpenMeiTuanMaiDanScanDialog(MeiTuanMaiDanPaymentViewModel paymentViewModel)
        {
            var page = new MeiTuanMaiDanScanPage();
            page.SetPageData(paymentViewModel);
            ShowDialog(page);
        }

        public bool OpenMeiTuanMaiDanConfirmDialog(MeiTuanMaiDanPaymentViewModel paymentViewModel)
        {
            var page = new MeiTuanMaiDanConfirmPage();
            page.SetPageData(paymentViewModel);
            ShowDialog(page);
            return page.IsConfirm == true;
        }

        internal void OpenSetNumberOfDinersDialog(DiningInfoViewModel diningInfoViewModel)
        {
            var page = new SetNumberOfDinersPage();
            page.SetData(diningInfoViewModel);
            ShowDialog(page);
        }

        /// <summary>Asks the cashier to choose the guider of the order; true when one was chosen.</summary>
        public bool RemindCashierToSelectGuider(GuiderEditViewModel guiderEditViewModel)
        {
            var page = new RemindCashierToSelectGuiderPage();
            page.SetPageData(guiderEditViewModel);
            ShowDialog(page);
            return page.DialogResult == MessageBoxResult.OK || page.DialogResult == MessageBoxResult.Yes;
        }

        internal void OpenScanCodeMatchCustomerDialog(ScanCodeMatchCustomerViewModel viewModel)
        {
            var page = new ScanCodeMatchCustomerPage();
            page.SetPageData(viewModel);
            ShowDialog(page);
        }

        internal void OpenSelectCustomerCouponDialog(SelectCustomerCouponViewModel selectCustomerCouponViewModel)
        {
            var page = new SelectCustomerCouponPage();
            page.SetPageData(selectCustomerCouponViewModel);
            ShowDialog(page);
        }

        /// <summary>
        /// Sends the cashier to recharge the member's balance (the member module answers the
        /// recharge event); true, with the member as the recharge left it, when the recharge went through.
        /// </summary>
        public bool GotoRecharge(ref Customer customer)
        {
            if (customer == null)
            {
                return false;
            }
            var args = new RequestRechargeArgs
            {
                Customer = customer,
                RechargeType = RechargeType.Card,
            };
            new RequestRechargeEvent().RaiseEvent(args);
            if (args.IsRechargeSuccessful != true)
            {
                return false;
            }
            if (args.Customer != null)
            {
                customer = args.Customer;
            }
            return true;
        }

        public MessageBoxResult OpenSelectCustomCodeCouponDialog(CustomCodeCouponViewModel customCodeCouponViewModel)
        {
            var page = new SelectCustomCodeCouponPage();
            page.SetData(customCodeCouponViewModel);
            return ShowDialogResult(this, page);
        }

        public void OpenSelectPromotionOptions(PromotionOptionsViewModel promotionOptionsViewModel)
        {
            var page = new OrderDiscountPage();
            page.SetPageData(promotionOptionsViewModel);
            ShowDialog(page);
        }

        /// <summary>Asks the brand (pick-up) number of the order.</summary>
        internal virtual void OpenInputBrandDialog(BrandViewModel brandViewModel)
        {
            var page = new InputBrandPage();
            page.SetPageData(brandViewModel);
            ShowDialog(page);
        }

        /// <summary>Shows why the payment failed (over the payment window).</summary>
        internal virtual void ShowPaymentFailedMessage(string msg)
        {
            ShowMessage(msg);
        }

        #endregion
    }
}
