/*
 * Passes its page view model and refund context straight to DefaultRefundProcess and overrides
 * nothing, so every refund step it runs is the default one.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Persistence;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 预约金订单的退款处理类
    /// </summary>
    internal class AppointmentRefundProcess : DefaultRefundProcess
    {
        internal AppointmentRefundProcess(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context) : base(paymentPageViewModel, context)
        {

        }
    }
}
