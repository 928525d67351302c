/*
 * Shows the simple payment flow and tailors the base payment controller's behaviour for it.
 * Selecting a cash, stored-value card or third-pay scan-code payment fills one of three reused
 * pages and shows it in a named navigation region; any other payment goes to the base handling.
 * Ticket discount operations are ignored. A process holding exactly one payment of those three
 * kinds starts paying at once. Password checks and failure messages are shown in windows, and the
 * completed and brand dialogs are not opened.
 */
using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.PaymentModule.Views;
using PeltaLin.PaymentModule.Views.SimplePayment;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    public class SimplePaymentViewController : PaymentViewController
    {
        /// <summary>
        /// Each page is created once per controller and reused on every selection; SetPageData
        /// rebinds it to the newly selected view model before navigation.
        /// </summary>
        private CashPaymentPage _cashPaymentPage = new CashPaymentPage();
        private CustomerBalancePage _customerBalancePage = new CustomerBalancePage();
        private ThirdPayPosScanCodePaymentPage _thirdPayPosScanCodePaymentPage = new ThirdPayPosScanCodePaymentPage();

        public SimplePaymentViewController(INavigationWindowService paymentWindowService)
            : base(paymentWindowService)
        {
        }

        protected override void OnSelectPayment(PaymentViewModel paymentViewModel)
        {
            // The region is looked up by name on each selection, so this string must match the
            // region name defined by the simple payment page.
            INavigationRegionService navigationRegionService =
                PaymentWindowService.GetNavigationRegionService("PeltaLin.PaymentModule.Views.SimplePaymentPage.PaymentPageRegion");

            // The type tests run in order, and the matching page gets the cast view model before
            // it is navigated to. Any other payment type falls through to the base implementation.
            if (paymentViewModel is CashPaymentViewModel)
            {
                _cashPaymentPage.SetPageData(paymentViewModel as CashPaymentViewModel);
                navigationRegionService.Navigate(_cashPaymentPage);
            }
            else if (paymentViewModel is StoredValueCardPaymentViewModel)
            {
                _customerBalancePage.SetPageData(paymentViewModel as StoredValueCardPaymentViewModel);
                navigationRegionService.Navigate(_customerBalancePage);
            }
            else if (paymentViewModel is ThirdPayPosScanCodePaymentViewModel)
            {
                _thirdPayPosScanCodePaymentPage.SetPageData(paymentViewModel as ThirdPayPosScanCodePaymentViewModel);
                navigationRegionService.Navigate(_thirdPayPosScanCodePaymentPage);
            }
            else
            {
                base.OnSelectPayment(paymentViewModel);
            }
        }

        internal override void SelectOrderOperate(OrderOperateViewModel paymentViewModel)
        {
            // Select, unselect and confirm all drop ticket discount operations with this same
            // check, so in this controller they never reach the base handling.
            if (paymentViewModel is TicketDiscountViewModel)
            {
                return;
            }

            base.SelectOrderOperate(paymentViewModel);
        }

        public override void UnselectOrderOperatet(OrderOperateViewModel paymentViewModel)
        {
            if (paymentViewModel is TicketDiscountViewModel)
            {
                return;
            }

            // Other operations are removed by the base unselect logic.
            base.UnselectOrderOperatet(paymentViewModel);
        }

        public override void ConfirmOrderOperate(OrderOperateViewModel paymentViewModel)
        {
            if (paymentViewModel is TicketDiscountViewModel)
            {
                return;
            }

            base.ConfirmOrderOperate(paymentViewModel);
        }

        internal override void WaittingPayment(PaymentsProcessViewModel paymentProcessViewModel)
        {
            // Both conditions must hold. For example, cash plus a stored-value card gives Count()
            // == 2 and goes to the base wait, and a missing CurrentPaymentProcessInfo also goes to
            // the base wait.
            if (paymentProcessViewModel.CurrentPaymentProcessInfo != null &&
                paymentProcessViewModel.Payments.Count() == 1)
            {
                //为了减少非关键人员操作成本 单纯使用现金、储值卡支付时，立即开始处理支付。
                PaymentViewModel paymentViewModel = paymentProcessViewModel.Payments.First();
                // Third-pay scan-code payments also start immediately, along with cash and
                // stored-value card payments.
                if (paymentViewModel is CashPaymentViewModel ||
                    paymentViewModel is StoredValueCardPaymentViewModel ||
                    paymentViewModel is ThirdPayPosScanCodePaymentViewModel)
                {
                    // Payment starts right away with a null argument, and the returned value is
                    // not observed here.
                    paymentProcessViewModel.CurrentPaymentProcessInfo.PayAsync(null);
                }
                else
                {
                    base.WaittingPayment(paymentProcessViewModel);
                }
            }
            else
            {
                base.WaittingPayment(paymentProcessViewModel);
            }
        }

        internal override bool CheckCustomerPassword(string password)
        {
            // The view model gets this controller so the page can call back into it.
            CheckPasswordViewModel vm = new CheckPasswordViewModel(password);
            vm.Controller = this;
            WaitingCustomerInputPasswordPage page = new WaitingCustomerInputPasswordPage();
            page.SetPageData(vm);

            PaymentWindowService.ShowMaskModalWindow(page);

            // The result is read right after ShowMaskModalWindow returns, so it is whatever the
            // page has set on vm by then.
            return vm.IsPasswordCorrect;
        }

        internal override void ShowPaymentFailedMessage(string msg)
        {
            // A null or empty message shows nothing at all.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            PaymentMessageBox messageBox = new PaymentMessageBox(msg);

            messageBox.SetPageData(this.PaymentPageViewModel.PaymentsProcessViewModel);

            // The dialog is owned by the payment window while that window is still open; otherwise
            // the message only goes to the console.
            if (PaymentWindowService != null && !PaymentWindowService.IsWindowClosed())
            {
                NavigationWindowService.ShowDialogWindow(messageBox, PaymentWindowService.CurrentWindow);
            }
            else
            {
                Console.WriteLine(msg);
            }
        }

        /// <summary>
        /// Empty overrides: this controller opens neither a payment-completed dialog nor a brand
        /// input dialog.
        /// </summary>
        internal override void OpenPaymentCompletedDialog(PaymentsProcessViewModel paymentProcessViewModel)
        {
        }

        internal override void OpenInputBrandDialog(BrandViewModel brandViewModel)
        {
        }
    }
}
