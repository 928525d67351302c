using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    // Cash in a quick payment asks for the amount handed over in a small dialog (InputCashPayAmountPage).
    public partial class QuickPaymentViewController
    {
        /// <summary>True when the cashier confirmed the cash amount, false when the dialog was cancelled.</summary>
        public bool OpenInputCashPayAmountDialog(CashPaymentViewModel cashPaymentViewModel)
        {
            var page = new InputCashPayAmountPage();
            page.SetPageData(cashPaymentViewModel);
            ShowDialog(page);
            return !page.IsCanceled;
        }
    }
}
