namespace PosTouch.ViewModels.Payments
{
    /// <summary>The result of submitting tickets (StoreOrderGalvoNiaager.SubmitOrder).</summary>
    public enum TicketResultStatus
    {
        Success = 0,
        Fail = 1
    }
}
