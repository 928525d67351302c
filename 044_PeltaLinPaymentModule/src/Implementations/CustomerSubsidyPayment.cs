/*
 * Records a customer subsidy payment whose amount is never entered but derived from the subsidy
 * remaining in the calculation context, capped at the payable amount. Caculate writes that derived
 * amount to PayAmount and BookAmount and then checks it. A full check compares it with the
 * absolute payable amount minus the amount already paid; otherwise it is compared with the
 * absolute requested amount. GetActualPayAmount reports the same derived amount without storing
 * it, and automatic calculation is switched off.
 */
using System;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    class CustomerSubsidyPayment : RecordPayment, IAutoCostPayable
    {
        public const int PAYCODE = -2003;

        public CustomerSubsidyPayment()
           : base(PAYCODE, "补贴".Localize(), "补贴")
        {
            PayMethodType = PayMethodType.customerSubsidy;
        }

        /// <summary>
        /// PayAmount and BookAmount are overwritten even when the check fails. Example with a full
        /// check: payable 100, already paid 70 and 50 subsidy remaining give an amount of min(100,
        /// 50) = 50 against 30 still owed, so it returns false.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;
            var payableAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requsetPayAmount = Math.Abs(context.RequestPayAmount);
            if (context.FullCheck)
            {
                var amountShouldPay = payableAmount - paidAmount;
                // With no subsidy available the amount becomes 0, so a full check then passes only
                // when nothing is left to pay.
                if (!GetAutoCostPayAmount(context, out decimal autoCostAmount))
                {
                    autoCostAmount = 0.0M;
                }
                this.PayAmount = autoCostAmount;
                this.BookAmount = PayAmount;
                if (amountShouldPay != this.PayAmount)
                {
                    msg = "支付金额与补贴的金额不一致，请检查！".Localize();
                    return false;
                }
                return true;
            }

            if (!GetAutoCostPayAmount(context, out decimal autoCostAmount2))
            {
                autoCostAmount2 = 0.0M;
            }
            this.PayAmount = autoCostAmount2;
            this.BookAmount = PayAmount;
            if (requsetPayAmount != this.PayAmount)
            {
                msg = "请求支付的金额与补贴支付的金额不一致，请检查！".Localize();
                return false;
            }
            return true;
        }

        public bool IsManualChecked { get; set; }

        public bool GetAutoCostPayAmount(PaymentCaculateContext context, out decimal payAmount)
        {
            payAmount = 0.0M;
            if (context.Subsidyamountstatitis != null
                && context.Subsidyamountstatitis.remainsSubsidyAmount > 0.0M)
            {
                // Caps at the payable amount, taken as an absolute value so a refund is capped the
                // same way, e.g. payable 30 (or -30) with 50 remaining pays 30. Returns false with
                // 0 when no subsidy statistics exist or nothing remains.
                payAmount = Math.Min(Math.Abs(context.PayableAmount), context.Subsidyamountstatitis.remainsSubsidyAmount);
                return true;
            }
            return false;
        }

       

        public override bool AllowAutoCalculate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Same derivation as Caculate, but PayAmount and BookAmount are left untouched.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            if (!GetAutoCostPayAmount(context, out decimal autoCostAmount))
            {
                autoCostAmount = 0.0M;
            }
            return autoCostAmount;
        }
    }
}
