namespace PeltaLin.PaymentModule
{
    // The page's PaymentMethodsViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while PaymentMethodsViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private PaymentMethodsViewModel _PaymentMethodsViewModel;

        public PaymentMethodsViewModel PaymentMethodsViewModel => _PaymentMethodsViewModel ?? (_PaymentMethodsViewModel = new PaymentMethodsViewModel(this));
    }
}
