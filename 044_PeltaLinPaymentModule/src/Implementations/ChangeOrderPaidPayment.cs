/*
 * Represents the amount already paid on an order being changed as a fixed, non-editable payment.
 * Its amount never comes from user input. GetAutoCostPayAmount derives it from the context's
 * ChangeOrderInfo and GetActualPayAmount reports it. Caculate copies it into PayAmount and
 * BookAmount and fails when it does not match the outstanding or requested amount.
 * BuildTicketPayment returns null for this payment.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.PaymentModule.Implementations
{
    // 改单代收应显示为特殊付款方式（代收、已支付页面需要显示为“已支付”），不可编辑，不可退款
    public class ChangeOrderPaidPayment : RecordPayment
    {
        public const int PAYCODE = -890001;
        public ChangeOrderPaidPayment()
            : base(PAYCODE, "已支付".Localize(), "改单已支付")
        {
            this.PayMethodType = PayMethodType.ChangeOrderBalancePayment;
            this.Enable = true;
        }

        public override bool AllowAutoCalculate
        {
            get
            {
                return false;
            }
        }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            decimal payAmount;
            if (!GetAutoCostPayAmount(context, out payAmount))
            {
                payAmount = default(decimal);
            }
            return payAmount;
        }

        public bool GetAutoCostPayAmount(PaymentCaculateContext context, out decimal payAmount)
        {
            payAmount = default(decimal);
            // Consumed coupons on the changed order rule out an automatic amount, even when paid
            // payments also exist.
            if (context.ChangeOrderInfo?.ConsumedCouponInfos?.Any() == true)
            {
                return false;
            }
            else if (context.ChangeOrderInfo?.PaidPaymentInfos?.Any() == true)
            {
                // The amount is paid minus refunded, floored at 0: paid 80 and refunded 30 gives
                // 50, while paid 80 and refunded 100 gives 0.
                payAmount = (context.ChangeOrderInfo?.TotalPaidAmount ?? decimal.Zero) - (context.ChangeOrderInfo?.TotalRefundAmount ?? decimal.Zero);
                if (payAmount < decimal.Zero)
                {
                    payAmount = default(decimal);
                }
                return true;
            }
            return false;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = String.Empty;
            this.CurrentContext = context;

            // Absolute values make the comparisons ignore sign, so a payable amount of -50 is
            // compared as 50.
            var payableAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            var requestPayAmount = Math.Abs(context.RequestPayAmount);

            if (context.FullCheck)
            {
                // In full-check mode the derived amount must equal payable minus the paid amount
                // the context reports. Outside that mode it must equal the context's
                // RequestPayAmount.
                var awaitAmount = payableAmount - paidAmount;
                PayAmount = GetAutoCostPayAmount(context, out var amount) ? amount : default;
                BookAmount = PayAmount;

                if (awaitAmount != PayAmount)
                {
                    msg = "支付金额与已支付的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }

                return true;
            }

            PayAmount = GetAutoCostPayAmount(context, out var result) ? result : default;
            BookAmount = PayAmount;

            if (requestPayAmount != PayAmount)
            {
                msg = "请求支付的金额与已支付的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                return false;
            }

            return true;
        }

        protected override TicketPayment BuildTicketPayment()
        {
            return null;
        }
    }
}
