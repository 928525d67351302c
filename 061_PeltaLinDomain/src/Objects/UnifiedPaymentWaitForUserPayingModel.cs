/*
 * Shapes for polling a payment that waits on the user. The request names the order and the payment
 * method, a second request checks a ticket's online payment status, and the response reports
 * status codes, amounts and any discount or vouchers.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class UnifiedPaymentWaitForUserPayingRequestModel : BasePayApiModel
    {
        public string localOrderNo { get; set; }

        /// <summary>
        /// Typed as text here, while the scan requests type paymentId as object.
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// 主要用于查询会员卡
        /// </summary>
        public string businessType { get; set; }
        public int paymethodCode { get; set; }
    }

    public class ValidateOnlinePaymentStatusRequestModel : BasePayApiModel
    {
        public long ticketUid { get; set; }

        public int paymethodCode { get; set; }
    }

    public class WaitForUserPayingResponseModel
    {
        /// <summary>
        /// 20:成功  30:扫码中 40:失败  60:已撤销
        /// </summary>
        public int bizStatus { get; set; }

        /// <summary>
        /// 支付状态:20(成功)  40(失败)  60(已撤消)
        /// </summary>
        public int payStatus { get; set; }

        public string message { get; set; }

        public bool userPaying { get; set; }

        /// <summary>
        /// [撤销时返回的二维码路径还未定义即返回空]
        /// </summary>
        public string qrCode { get; set; }

        public string paymethod { get; set; }

        public string externalOrderNo { get; set; }

        public string localOrderNo { get; set; }

        /// <summary>
        /// Only the third-party amount is nullable; receiptAmount, buyerPayAmount and refundAmount
        /// default to 0 when absent.
        /// </summary>
        public decimal? thirdPartReceiptAmount { get; set; }

        public decimal receiptAmount { get; set; }

        public decimal buyerPayAmount { get; set; }

        public decimal refundAmount { get; set; }

        public string extraData { get; set; }

        public string thirdPartUserId { get; set; }

        /// <summary>
        /// Same PaymentDiscount type the scan response uses, read through its Get methods.
        /// </summary>
        public PaymentDiscount discountDetail { get; set; }

        public IEnumerable<VoucherInfo> voucherInfos { get; set; }

        public PaymentResponseExt ext {get;set;}
    }
}
