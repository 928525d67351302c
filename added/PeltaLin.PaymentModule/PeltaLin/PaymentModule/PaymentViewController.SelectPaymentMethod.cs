using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    // The dialog listing every payment method of the page (when the panel shows only some), with the
    // page's SelectPaymentMethodViewModel. Kept in its own file so the controller builds while
    // SelectOperateMethodPage is left out.
    public partial class PaymentViewController
    {
        private SelectOperateMethodPage _selectPaymentMethodPage;

        /// <summary>The open dialog's window service; null when the dialog is not open.</summary>
        public INavigationWindowService SelectPaymentMethodWindowService => _selectPaymentMethodPage?.NavigationWindowService;

        public void OpenSelectPaymentMethodDialog()
        {
            if (PaymentPageViewModel == null)
            {
                return;
            }
            var page = new SelectOperateMethodPage();
            page.SetData(PaymentPageViewModel.SelectPaymentMethodViewModel);
            _selectPaymentMethodPage = page;
            try
            {
                ShowDialog(page);
            }
            finally
            {
                _selectPaymentMethodPage = null;
            }
        }
    }
}
