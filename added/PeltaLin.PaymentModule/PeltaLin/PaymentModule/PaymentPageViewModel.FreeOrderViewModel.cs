namespace PeltaLin.PaymentModule
{
    // The page's FreeOrderViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while FreeOrderViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private FreeOrderViewModel _FreeOrderViewModel;

        public FreeOrderViewModel FreeOrderViewModel => _FreeOrderViewModel ?? (_FreeOrderViewModel = new FreeOrderViewModel(this, Context));
    }
}
