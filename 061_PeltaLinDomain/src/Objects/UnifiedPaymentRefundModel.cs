/*
 * Refund request for a unified payment, plus the order and trade details that identify which
 * payment is refunded.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class UnifiedPaymentRefundRequestModel : BasePayApiModel
    {
        /// <summary>
        /// 订单本地单号（原单）
        /// </summary>
        public string localOrderNo { get; set; }

        public string businessType { get; set; }

        public object paymentId { get; set; }

        public string cashierNumber { get; set; }

        public string webOrderNo { get; set; }

        public decimal totalAmount { get; set; }

        public object paymethodCode { get; set; }

        public object ticketUid { get; set; }

        public PaymentOrderType orderType { get; set; }

        public long orderUid { get; set; }

        public PaymentTradeType tradeType { get; set; }

        /// <summary>
        /// 退款单号：调用方保留，重试的退款仍是同一笔退款
        /// </summary>
        public string refundUid { get; set; }

        /// <summary>
        /// Prefers localOrderNo and falls back to webOrderNo when localOrderNo is null or empty;
        /// when both are empty it returns webOrderNo as is, which may be null.
        /// </summary>
        public string GetOrderNo()
        {
            return !String.IsNullOrEmpty(localOrderNo) ? localOrderNo : webOrderNo;
        }
    }

    /// <summary>
    /// Order type, order id and trade type, grouped on their own apart from the request.
    /// </summary>
    public class PaymentExtInfo
    {
        /// <summary>
        /// 订单类型
        /// </summary>
        public PaymentOrderType orderType { get; set; }

        public long orderUid { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public PaymentTradeType tradeType { get; set; }
    }
}
