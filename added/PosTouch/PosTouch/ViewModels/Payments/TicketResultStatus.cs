namespace PosTouch.ViewModels.Payments
{
    /// <summary>The result of submitting tickets (StoreOrderManager.SubmitOrder).</summary>
    public enum TicketResultStatus
    {
        Success = 0,
        Fail = 1
    }
}
