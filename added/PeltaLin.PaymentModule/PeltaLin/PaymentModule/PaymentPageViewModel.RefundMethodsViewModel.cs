namespace PeltaLin.PaymentModule
{
    // The page's RefundMethodsViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while RefundMethodsViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private RefundMethodsViewModel _RefundMethodsViewModel;

        public RefundMethodsViewModel RefundMethodsViewModel => _RefundMethodsViewModel ?? (_RefundMethodsViewModel = new RefundMethodsViewModel(this, RefundContext));
    }
}
