namespace PeltaLin.PaymentModule
{
    // The page's SelectPaymentMethodViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while SelectPaymentMethodViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private SelectPaymentMethodViewModel _SelectPaymentMethodViewModel;

        public SelectPaymentMethodViewModel SelectPaymentMethodViewModel => _SelectPaymentMethodViewModel ?? (_SelectPaymentMethodViewModel = new SelectPaymentMethodViewModel(this));
    }
}
