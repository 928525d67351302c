namespace PeltaLin.PaymentModule
{
    // The page's SelectRefundMethodViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while SelectRefundMethodViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private SelectRefundMethodViewModel _SelectRefundMethodViewModel;

        public SelectRefundMethodViewModel SelectRefundMethodViewModel => _SelectRefundMethodViewModel ?? (_SelectRefundMethodViewModel = new SelectRefundMethodViewModel(this, RefundContext));
    }
}
