namespace PeltaLin.PaymentModule
{
    // The page's WipeZeroViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while WipeZeroViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private WipeZeroViewModel _WipeZeroViewModel;

        public WipeZeroViewModel WipeZeroViewModel => _WipeZeroViewModel ?? (_WipeZeroViewModel = new WipeZeroViewModel(this, Context));
    }
}
