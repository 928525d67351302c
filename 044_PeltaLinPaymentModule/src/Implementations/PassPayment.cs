/*
 * Settles a pass-card payment whose amount is taken from the pass product in the calculation
 * context, not from the requested amount. Caculate and GetActualPayAmount both get that amount
 * through GetAutoCostPayAmount, using zero when it is not available. Caculate then checks the
 * amount against the outstanding balance on a full check, or against the requested amount
 * otherwise. AllowAutoCalculate is false, so the shared automatic adjustment skips this payment.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
    public class PassPayment : RecordPayment, IAutoCostPayable
    {
        public const int PAYCODE = 4;

        public PassPayment()
            : base(PAYCODE, LocalizeExtensions.Localize("次卡", "PeltaLin.PaymentModule"), "次卡")
        {
            PayMethodType = PayMethodType.PassProduct;
        }

        public PassPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            PayMethodType = PayMethodType.PassProduct;
            PaymentName = paymentName;
            PaymentStringId = paymentStringId;
        }

        /// <summary>
        /// PayAmount and BookAmount are set before the comparison, so they keep the pass amount
        /// even when the check fails.
        /// </summary>
        public override bool Caculate(PeltaLin.Domain.Objects.PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;

            var amount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            var requestPayAmount = Math.Abs(context.RequestPayAmount);
            decimal payAmount;
            if (context.FullCheck)
            {
                // Outstanding balance, using absolute values. For example, payable 100 with 60
                // paid gives 40, which a pass amount of 40 passes and 30 fails.
                var c = amount - paidAmount;
                if (GetAutoCostPayAmount(context, out payAmount) == false)
                {
                    payAmount = 0;
                }
                PayAmount = payAmount;
                BookAmount = PayAmount;

                if (c != PayAmount)
                {
                    msg = LocalizeExtensions.Localize("支付金额与次卡支付的金额不一致，请检查！", "PeltaLin.PaymentModule", null);
                    return false;
                }

                return true;
            }
            else
            {
                if (GetAutoCostPayAmount(context, out payAmount) == false)
                {
                    payAmount = 0;
                }
                PayAmount = payAmount;
                BookAmount = PayAmount;

                // Without a full check, the pass amount must equal the absolute requested amount
                // exactly.
                if (requestPayAmount != PayAmount)
                {
                    msg = this.Localize("请求支付的金额与次卡支付的金额不一致，请检查！");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Succeeds only when the context implements IPassProductUseable, a pass product is in use,
        /// and either the pass amount or its discount is zero or more. On failure payAmount may
        /// still hold the pass amount, but callers replace it with zero.
        /// </summary>
        public bool GetAutoCostPayAmount(PeltaLin.Domain.Objects.PaymentCaculateContext context, out decimal payAmount)
        {
            var obj = context as IPassProductUseable;
            if (obj == null)
            {
                payAmount = 0;
                return false;
            }

            payAmount = obj.GetPassProductAmount();
            var productDiscountAmount = obj.GetPassProductDiscountAmount();
            if (context.UsingPassProduct())
            {
                if (payAmount >= 0 || productDiscountAmount >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsManualChecked { set; get; }

        /// <summary>
        /// 特殊运算，不进入统一的自动运算、调整过程
        /// </summary>
        public override bool AllowAutoCalculate
        {
            get { return false; }
        }

        public override decimal GetActualPayAmount(PeltaLin.Domain.Objects.PaymentCaculateContext context) {

            decimal payAmount;
            if (this.GetAutoCostPayAmount(context, out payAmount) == false)
            {
                payAmount = 0;
            }
            return payAmount;
        }
    }
}
