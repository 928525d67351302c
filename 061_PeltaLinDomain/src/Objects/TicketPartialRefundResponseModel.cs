/*
 * Response to a partial refund, holding only the new ticket's UID.
 */
namespace PeltaLin.Domain.Objects
{
    public class TicketPartialRefundResponseModel
    {
        public long newTicketUid { get; set; }
    }
}
