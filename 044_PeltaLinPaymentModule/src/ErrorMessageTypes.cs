namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 消息类型
    /// </summary>
    internal enum ErrorMessageTypes
    {
        /// <summary>
        /// 空
        /// </summary>
        None = 0,

        /// <summary>
        /// 支付
        /// </summary>
        Pay = 1,

        /// <summary>
        /// 退款
        /// </summary>
        Refund = 2,

        /// <summary>
        /// 取消支付
        /// </summary>
        CancelPayment = 3,
    }
}
