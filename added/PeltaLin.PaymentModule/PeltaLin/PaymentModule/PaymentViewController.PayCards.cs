using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The pay card dialog of the multi-card payment (ThirdPayMultipleCardPaymentViewModel): written from
    /// its callers; it shows SelectPayCardPage over the payment window and closes it when the view model
    /// has confirmed or dropped its cards.
    /// </summary>
    public partial class PaymentViewController
    {
        private SelectPayCardPage _selectPayCardPage;

        public void OpenPayCardDialog(ThirdPayMultipleCardPaymentViewModel paymentViewModel)
        {
            var page = new SelectPayCardPage();
            page.SetPageData(paymentViewModel);
            _selectPayCardPage = page;
            ShowDialog(page);
            _selectPayCardPage = null;
        }

        public void ClosePayCardDialog(ThirdPayMultipleCardPaymentViewModel paymentViewModel)
        {
            CloseDialog(ref _selectPayCardPage);
        }
    }
}
