/*
 * Validates a prepaid-card payment against the order context and decides how much the cards pay.
 * Caculate fails when no cards were selected, when the requested amount exceeds the cards'
 * combined amount, or when it exceeds what is still owed; otherwise it sets PayAmount and
 * BookAmount to the same figure.
 */
using PeltaLin.Domain.Objects;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations.Payments.SinglePayments
{
    public class PrepaidCardPayment : RecordPayment
    {
        public PrepaidCardPayment() : base(48, LocalizeExtensions.Localize("Key_预付卡", "Full", false, "预付卡"), "prepaidCard")
        { }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            // Assigned before any check, so CurrentContext is set even when the method returns
            // false.
            CurrentContext = context;
            if (context.UsedPrepaidCards == null || !context.UsedPrepaidCards.Any())
            {
                msg = LocalizeExtensions.Localize("Key_要求输入预付卡", "Full", false, "请选择预付卡！");
                return false;
            }
            // Absolute values make negative amounts compare by size alone.
            var orderAmount = System.Math.Abs(context.OrderAmount);
            var payableAmount = System.Math.Abs(context.PayableAmount);
            var paidAmount = System.Math.Abs(context.GetPaidAmount(this));
            var requestPayAmount = System.Math.Abs(context.RequestPayAmount);
            var willPayAmount = payableAmount - paidAmount;
            var allCardAmount = context.UsedPrepaidCards.Sum(o => o.Amount);
            if (requestPayAmount > allCardAmount)
            {
                msg = LocalizeExtensions.Localize("Key_预付卡抵扣与请求支付金额不一致", "Full", false, "预付卡抵扣明细项小计金额与预付卡支付金额不一致！");
                return false;
            }

            if (requestPayAmount > willPayAmount)
            {
                msg = LocalizeExtensions.Localize("Key_支付金额大于应支付金额", "Full", false, "支付金额大于应支付金额，请检查！");
                return false;
            }
            // A zero request means pay as much as the cards cover: owing 100 with cards totalling
            // 60 gives 60, while owing 40 gives 40.
            if (requestPayAmount == 0)
            {
                if (willPayAmount > allCardAmount) { PayAmount = allCardAmount; } else { PayAmount = willPayAmount; }
            }
            else
            {
                PayAmount = requestPayAmount;
            }
            BookAmount = PayAmount;
            return true;
        }
    }
}
