namespace PeltaLin.PaymentModule
{
    // The page's TicketPointViewModel (one screen component), made on first use. Kept in its own file so the page
    // builds without it while TicketPointViewModel is left out.
    public partial class PaymentPageViewModel
    {
        private TicketPointViewModel _TicketPointViewModel;

        public TicketPointViewModel TicketPointViewModel => _TicketPointViewModel ?? (_TicketPointViewModel = new TicketPointViewModel(this, Context));
    }
}
