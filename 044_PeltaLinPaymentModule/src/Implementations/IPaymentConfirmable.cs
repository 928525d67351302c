using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 支付确认
    /// </summary>
    interface IPaymentConfirmable
    {
        /// <summary>
        /// 支付单Id
        /// </summary>
        long PaymentId { get; }

        /// <summary>
        /// 是否允许强制确认支付
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// 强制确认支付
        /// </summary>
        bool ConfirmPayment(out ITicketPaymentDetail paymentDetail, out string message);
    }
}
