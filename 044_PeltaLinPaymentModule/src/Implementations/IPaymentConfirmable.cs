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

        // 强制确认支付: ConfirmPayment(out ITicketPaymentDetail, out string) is implemented by none of the
        // confirmable payments and called by no one (ITicketPaymentDetail is held in no part), so it is left out.
    }
}
