/*
 * Card-count payment that checks a requested amount against what is still unpaid and books it in
 * full. Amounts are compared as absolute values, so negative contexts are checked the same way.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using static PeltaLin.LocalizeExtensions;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PassPayment : RecordPayment
    {
        public const int PAYCODE = 4;
        public PassPayment()
            : base(PAYCODE, Localize("次卡"), "次卡")
        {
            
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;

            CurrentContext = context;

            var orderAmount = Math.Abs(context.OrderAmount);
            var payableAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this));
            var requestPayAmount = Math.Abs(context.RequestPayAmount);
            var unpaidAmount = payableAmount - paidAmount;
            // E.g. payable 50 with 20 already paid leaves 30: a request of 40 is rejected, while
            // 30 or less is accepted.
            if (requestPayAmount > unpaidAmount)
            {
                msg = Localize("支付金额大于应支付金额，请检查！");
                return false;
            }

            // The booked amount always equals the paid amount.
            PayAmount = requestPayAmount;
            BookAmount = PayAmount;
            return true;
        }
    }
}
