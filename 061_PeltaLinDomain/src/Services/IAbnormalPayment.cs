/*
 * Declares a payment whose outcome is still open. It builds an AbnormalTicketPayment record,
 * queries its result, and turns that record back into a TicketPayment. IsPaymentSuccess and
 * QueryPayResult are nullable bools, so callers handle null as well as true and false.
 * ErrorMessage has no setter, so only the implementation fills it.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAbnormalPayment
    {
        /// <summary>
        /// 支付处理批次id
        /// </summary>
        long PaymentProcessBatchId { get; set; }

        /// <summary>
        /// 查询支付多次尝试结果
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// 查询支付多次尝试状态
        /// </summary>
        bool? IsPaymentSuccess { get; }

        /// <summary>
        /// 异常支付对象
        /// </summary>
        bool IsAbnormalPayment { get; }

        AbnormalTicketPayment GenerateAbnormalPaymentInfo();
        TicketPayment GenerateTicketPaymentBy(AbnormalTicketPayment abnormalTicketPayment);

        /// <summary>
        /// 查询支付结果
        /// </summary>
        bool? QueryPayResult(AbnormalTicketPayment abnormalTicketPayment, out TicketPayment ticketPayment, out string message);
    }
}
