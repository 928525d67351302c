/*
 * Records a shopping-card payment for a member. The amount is the sum of the shopping cards listed
 * on the context. In a full check the sum must equal what the order still needs; otherwise it must
 * equal the requested amount. The member is kept in Customer once Caculate has found one on the
 * context.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ShoppingCardPayment : RecordPayment
    {
        public const int PAYCODE = 19;

        public ShoppingCardPayment() : base(PAYCODE, ("购物卡").Localize(), "购物卡")
        {
        }

        public Customer Customer { get; private set; }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;

            // A missing member fails before any amount is written, so PayAmount keeps whatever
            // value it held before.
            if (context.Customer == null)
            {
                msg = "请设置会员！".Localize();
                return false;
            }

            this.Customer = context.Customer;

            decimal orderAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestPayAmount = Math.Abs(context.RequestPayAmount);

            // Example: payable 200, already paid 150, cards 20 and 30 give need 50 and total 50,
            // which passes; cards totalling 40 fail with the mismatch message.
            if (context.FullCheck)
            {
                var needPayAmount = orderAmount - paidAmount;

                // Null card list counts as zero here, as on the request branch below.
                this.PayAmount = context.UsedShoppingCards?.Sum(o => o.Amount) ?? Decimal.Zero;
                this.BookAmount = this.PayAmount;

                if (needPayAmount != this.PayAmount)
                {
                    msg = "支付金额与购物卡支付的金额不一致，请检查！".Localize();
                    return false;
                }

                return true;
            }

            // Because of Math.Abs, a request of -50 against cards totalling 50 passes.
            this.PayAmount = context.UsedShoppingCards?.ToList().Sum(o => o.Amount) ?? Decimal.Zero;
            this.BookAmount = this.PayAmount;
            if (requestPayAmount != this.PayAmount)
            {
                msg = "请求支付的金额与购物卡支付的金额不一致，请检查！".Localize();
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
        /// Sums the card list itself rather than returning PayAmount, and gives 0 for a null
        /// context or a null or empty list.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            if (context != null)
            {
                if (context.UsedShoppingCards?.Any() == true)
                {
                    return context.UsedShoppingCards.Sum(o => o.Amount);
                }
            }

            return 0;
        }
    }
}
