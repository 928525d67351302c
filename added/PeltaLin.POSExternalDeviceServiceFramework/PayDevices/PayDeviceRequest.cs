/*
 * Carries one transaction request to a pay device as plain settable properties with no validation.
 * The caller fills whichever fields the chosen TransactionType and Entry need, and uses the Old*
 * fields only to point back at an earlier transaction.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices
{
    /// <summary>
    /// 发往支付设备（银联POS、扫码设备等）的交易请求
    /// </summary>
    public class PayDeviceRequest
    {
        public TransactionType TransactionType { get; set; }

        public PayDeviceEntryType Entry { get; set; }

        /// <summary>
        /// 交易金额（元）
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Amount is held as a decimal here, whereas PayDeviceResult reports the amount as text.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// 收银员号 / POS号
        /// </summary>
        public string OperId { get; set; }

        public string PosId { get; set; }

        /// <summary>
        /// 付款码、二维码
        /// </summary>
        public string PayCode { get; set; }

        public string QRCCode { get; set; }

        public string PaymentMode { get; set; }

        /// <summary>
        /// 原交易的凭证号、参考号、日期（撤销、退货时使用）
        /// </summary>
        public string OldTraceNo { get; set; }

        public string OldRefNo { get; set; }

        public string OldDate { get; set; }

        public string BatchNumber { get; set; }

        public string AuthorizationNumber { get; set; }

        public string InvoiceNumber { get; set; }

        public string MerchantTradeNumber { get; set; }

        public string TransTicketNo { get; set; }

        /// <summary>
        /// 订单标识
        /// </summary>
        public string TicketUId { get; set; }
    }
}
