namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The values match PaymentRefundMode: Refund = 0, RefundOrder = 1.
    /// </summary>
    public enum TicketRefundServiceMode
    {
        Refund = 0,
        RefundOrder = 1
    }
}
