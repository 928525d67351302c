namespace PeltaLin.PaymentModule
{
    // The page's CustomerEditViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while CustomerEditViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private CustomerEditViewModel _CustomerEditViewModel;

        public CustomerEditViewModel CustomerEditViewModel => _CustomerEditViewModel ?? (_CustomerEditViewModel = new CustomerEditViewModel(this, Context));
    }
}
