namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Whole-ticket refund. ticketUid is a string here, although other requests send the UID as
    /// long.
    /// </summary>
    public class TicketRefundAllRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单UID
        /// </summary>
        public string ticketUid { get; set; }
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 退款备注
        /// </summary>
        public string refundComment { get; set; }

        /// <summary>
        /// 退单单号
        /// </summary>
        public string newTicketSn { get; set; }
    }

    /// <summary>
    /// Holds the UID of the new refund ticket.
    /// </summary>
    public class TicketRefundAllResponseModel
    {
        /// <summary>
        /// 新退单订单UID
        /// </summary>
        public long newTicketUid { get; set; }
    }
}
