namespace PeltaLin.PaymentModule
{
    // The page's EntranceControl (one screen component), made on first use. Kept in its own file so the page
    // builds without it while EntranceControl is left out.
    public partial class PaymentPageViewModel
    {
        private EntranceControl _EntranceControl;

        public EntranceControl EntranceControl => _EntranceControl ?? (_EntranceControl = EntranceControl.GetEntranceControl(Entrance));
    }
}
