namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The values match TicketRefundServiceMode: Refund = 0, RefundOrder = 1.
    /// </summary>
    public enum PaymentRefundMode
    {
        /// <summary>
        /// 直接退
        /// </summary>
        Refund = 0,

        /// <summary>
        /// 退单发起退款
        /// </summary>
        RefundOrder = 1,
        Auto = 2,
        Manual = 3,

        /// <summary>
        /// 部分退款（已付款项中退一部分）
        /// </summary>
        Partial = 4,
    }
}
