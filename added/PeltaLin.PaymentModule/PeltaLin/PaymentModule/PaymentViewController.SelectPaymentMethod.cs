using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The list of all payment methods (the "more" button of the payment method panels): written from its
    /// callers, as the refund method list beside it (OpenSelectRefundMethodDialog); its window service is
    /// kept in SelectPaymentMethodWindowService while it is open.
    /// </summary>
    public partial class PaymentViewController
    {
        public void OpenSelectPaymentMethodDialog()
        {
            var page = new SelectOperateMethodPage();
            page.SetData(PaymentPageViewModel?.SelectPaymentMethodViewModel);
            INavigationWindowService windowService;
            ShowDialog(page, out windowService);
            SelectPaymentMethodWindowService = null;
        }
    }
}
