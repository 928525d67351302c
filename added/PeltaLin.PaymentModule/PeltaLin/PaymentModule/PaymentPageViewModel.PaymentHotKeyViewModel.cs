namespace PeltaLin.PaymentModule
{
    // The page's PaymentHotKeyViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while PaymentHotKeyViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private PaymentHotKeyViewModel _PaymentHotKeyViewModel;

        public PaymentHotKeyViewModel PaymentHotKeyViewModel => _PaymentHotKeyViewModel ?? (_PaymentHotKeyViewModel = new PaymentHotKeyViewModel(this));

        partial void OnPaymentsChanged()
        {
            _PaymentHotKeyViewModel?.Refresh();
        }
    }
}
