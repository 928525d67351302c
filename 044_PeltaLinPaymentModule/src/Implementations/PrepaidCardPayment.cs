/*
 * Records a prepaid-card payment whose amount is not computed but is the sum of the cards listed
 * on the context. In a full check that sum must equal what the order still needs; otherwise it
 * must equal the requested amount. Ticket building and status changes come from RecordPayment.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    public class PrepaidCardPayment : RecordPayment
    {
        public const int PAYCODE = 48;

        public PrepaidCardPayment() : base(PAYCODE, ("预付卡").Localize(), "预付卡")
        {
        }

        /// <summary>
        /// PayAmount and BookAmount are set to the card total before the comparison, so they keep
        /// that total even when this returns false. Example: payable 100, paid 60, cards 30 and 10
        /// give need 40 and total 40, which passes.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;

            // Math.Abs makes the checks compare magnitudes, so a negative payable or request is
            // matched against a positive card total.
            decimal orderAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestPayAmount = Math.Abs(context.RequestPayAmount);

            if (context.FullCheck)
            {
                var needPayAmount = orderAmount - paidAmount;

                this.PayAmount = context.UsedPrepaidCards?.Sum(o => o.amount) ?? Decimal.Zero;
                this.BookAmount = this.PayAmount;

                if (needPayAmount != this.PayAmount)
                {
                    msg = "支付金额与预付卡支付的金额不一致，请检查！".Localize();
                    return false;
                }

                return true;
            }

            this.PayAmount = context.UsedPrepaidCards.ToList().Sum(o => o.amount);
            this.BookAmount = this.PayAmount;
            if (requestPayAmount != this.PayAmount)
            {
                msg = "请求支付的金额与预付卡支付的金额不一致，请检查！".Localize();
                return false;
            }

            return true;
        }

        public override bool AllowAutoCalculate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the card list directly rather than PayAmount, and gives 0 when the context is null
        /// or the list is null or empty.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            if (context != null)
            {
                if (context.UsedPrepaidCards?.Any() == true)
                {
                    return context.UsedPrepaidCards.Sum(o => o.amount);
                }
            }

            return 0;
        }
    }
}
