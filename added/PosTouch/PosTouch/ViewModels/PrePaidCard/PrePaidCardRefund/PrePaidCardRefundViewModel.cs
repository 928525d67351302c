namespace PosTouch.ViewModels.PrePaidCard.PrePaidCardRefund
{
    /// <summary>
    /// The prepaid-card refund dialog (PrePaidCardRefundPage / PrePaidCardRefundView); the view binds it, no member of it is read by the built screens.
    /// </summary>
    public class PrePaidCardRefundViewModel : BaseWinFormViewModel<PrePaidCardRefundViewModel>
    {
    }
}
