namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The app-log event ids of the payment workflow, written as the Domain's EventId
    /// ((EventId)EventLogId.X, ScanCodeMatchCustomerPage). Held in no part: the member its caller names,
    /// numbered in the payment module's range.
    /// </summary>
    public enum EventLogId
    {
        /// <summary>扫码支付匹配会员时，收银员选择【不选择会员，继续支付】</summary>
        WorkflowScanCodeCancelMatchMember = 29001,
    }
}
