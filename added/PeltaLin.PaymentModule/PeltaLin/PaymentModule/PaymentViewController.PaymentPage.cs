using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Showing the payment page of a requested payment (ModuleMain's answer to
    /// StoreOrderRequestPaymentEvent). Written from ModuleMain and the page's view model.
    /// </summary>
    public partial class PaymentViewController
    {
        /// <summary>
        /// Shows the page of <paramref name="pageViewModel"/> and returns when the cashier has paid or
        /// left it. The payment page itself (044 Views/PaymentPage.xaml.cs) is not in the build yet
        /// (its payment method list needs PaymentServices, of another version), so the cashier is told
        /// and the order stays unpaid.
        /// </summary>
        public virtual void ShowPaymentPage(PaymentPageViewModel pageViewModel)
        {
            ShowMessage("支付界面不可用！".Localize());
        }
    }
}
