namespace PeltaLin.PaymentModule
{
    // The page's PrivilegeCardViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while PrivilegeCardViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private PrivilegeCardViewModel _PrivilegeCardViewModel;

        public PrivilegeCardViewModel PrivilegeCardViewModel => _PrivilegeCardViewModel ?? (_PrivilegeCardViewModel = new PrivilegeCardViewModel(this, Context));
    }
}
