namespace PeltaLin.PaymentModule
{
    public partial class PaymentPageViewModel
    {
        private CreditTicketDiscountViewModel _creditTicketDiscountViewModel;

        /// <summary>The credit order's discount (rate, deduction or new price; PaymentDetailView, CreditOrderDiscountPage).</summary>
        public CreditTicketDiscountViewModel CreditTicketDiscountViewModel => _creditTicketDiscountViewModel ?? (_creditTicketDiscountViewModel = new CreditTicketDiscountViewModel(this, Context));
    }
}
