namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 错误消息类型
    /// </summary>
    internal static class ErrorTypes
    {
        /// <summary>
        /// 支付
        /// </summary>
        public const string Pay = "DoPayMessage";

        /// <summary>
        /// 手动完成支付
        /// </summary>
        public const string ManualCompletion = "DoManualCompletionMessage";

        /// <summary>
        /// 退款
        /// </summary>
        public const string Refund = "DoRefundMessage";

        /// <summary>
        /// 取消
        /// </summary>
        public const string Cancel = "CannelMessage";

        /// <summary>
        /// 查询
        /// </summary>
        public const string Query = "Query";

        /// <summary>
        /// 预支付
        /// </summary>
        public const string PrePay = "WaitMessage";
    }
}
