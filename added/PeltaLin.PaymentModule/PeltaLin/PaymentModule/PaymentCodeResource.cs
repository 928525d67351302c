namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Names of the progress message sources the payments report through ProgressStep.MessageSource
    /// (the payments set them as strings: "DoPayMessage", "DoRefundMessage" ...); callers compare with
    /// nameof(PaymentCodeResource.X). Written from its caller (RefundViewModel) and those strings.
    /// </summary>
    internal static class PaymentCodeResource
    {
        public const string DoPayMessage = "支付";
        public const string DoRefundMessage = "退款";
        public const string DoManualCompletionMessage = "手动完成";
        public const string CannelMessage = "撤销";
        public const string WaitMessage = "等待";
    }
}
