/*
 * Adds the member points dialog to the payment controller. The open method keeps its page in
 * _useCustomerPointsPage while ShowDialog runs, so the close method can reach it. Both the page
 * and UseCustomerPointsWindowService are cleared once ShowDialog returns.
 */
using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    public partial class PaymentViewController
    {
        private UseCustomerPointsPage _useCustomerPointsPage;

        /// <summary>Shows the member points payment's dialog until the amount is confirmed or the dialog is closed.</summary>
        public void OpenUseCustomerPointsDialog(CustomerPointsPaymentViewModel customerPointsPaymentViewModel)
        {
            var page = new UseCustomerPointsPage();
            page.SetPageData(customerPointsPaymentViewModel);
            _useCustomerPointsPage = page;
            INavigationWindowService windowService;
            ShowDialog(page, out windowService);
            _useCustomerPointsPage = null;
            UseCustomerPointsWindowService = null;
        }

        public void CloseUseCustomerPointsDialog()
        {
            CloseDialog(ref _useCustomerPointsPage);
        }
    }
}
