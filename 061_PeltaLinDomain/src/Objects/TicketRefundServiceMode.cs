/*
 * Refund service modes numbered 0 to 9 without gaps; an unset value reads Refund.
 */
namespace PeltaLin.Domain.Objects
{
    public enum TicketRefundServiceMode
    {
        Refund = 0,
        RefundOrder = 1,
        Normal = 2,
        Void = 3,
        PartialRefund = 4,
        Order = 5,
        All = 6,
        CancelTicket = 7,
        ReturnProduct = 8,
        WholeTicketRefund = 9,
    }
}
