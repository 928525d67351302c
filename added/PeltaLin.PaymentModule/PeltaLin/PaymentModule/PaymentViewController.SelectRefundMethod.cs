using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    // The dialog listing every refund method of the page (when the panel shows only some), with the
    // page's SelectRefundMethodViewModel. Kept in its own file so the controller builds while
    // SelectOperateMethodPage is left out.
    public partial class PaymentViewController
    {
        private SelectOperateMethodPage _selectRefundMethodPage;

        /// <summary>The open dialog's window service; null when the dialog is not open.</summary>
        public INavigationWindowService SelectRefundMethodWindowService => _selectRefundMethodPage?.NavigationWindowService;

        public void OpenSelectRefundMethodDialog()
        {
            if (PaymentPageViewModel == null)
            {
                return;
            }
            var page = new SelectOperateMethodPage();
            page.SetData(PaymentPageViewModel.SelectRefundMethodViewModel);
            _selectRefundMethodPage = page;
            try
            {
                ShowDialog(page);
            }
            finally
            {
                _selectRefundMethodPage = null;
            }
        }
    }
}
