/*
 * Checks a stored-value payment against a balance that the caller sets first. SetBalance must run
 * before Caculate, because both branches compare against Balance, which is zero until it is set. A
 * full check only validates the PayAmount that is already set: it must not exceed the balance and
 * must exactly equal what is still owed. A partial calculation checks the requested amount against
 * the balance and the payable amount, then copies it into PayAmount and BookAmount.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ChargeBalancePayment : RecordPayment
    {
        /// <summary>
        /// 储值
        /// </summary>
        public const int PAYCODE = -701;

        public ChargeBalancePayment(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId) { }

        public decimal Balance { get; private set; }

        /// <summary>
        /// Negative balances are rejected. Zero is accepted, and then any positive amount fails the
        /// balance check in Caculate.
        /// </summary>
        public void SetBalance(decimal balance)
        {
            if (balance < 0)
                throw new ArgumentException();

            this.Balance = balance;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;
            // Absolute values let negative amounts be checked with the same comparisons, so a
            // payable amount of -50 is compared as 50.
            decimal payableAmount = Math.Abs(context.PayableAmount);
            decimal requestAmount = Math.Abs(context.RequestPayAmount);

            if (context.FullCheck)
            {
                decimal paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
                // This is what is still owed. For example, payable 100 with 30 reported paid
                // leaves 70, and PayAmount must be exactly 70 for the check to pass.
                decimal balance = payableAmount - paidAmount;

                if (this.PayAmount > this.Balance)
                {
                    msg = @"支付金额不能大于挂账余额，请检查！".Localize();
                    return false;
                }
                if (balance != this.PayAmount)
                {
                    msg = @"支付金额与应支付的金额不一致，请检查！".Localize();
                    return false;
                }
                return true;
            }
            else
            {
                if (requestAmount > this.Balance)
                {
                    msg = @"支付金额不能大于挂账余额，请检查！".Localize();
                    return false;
                }
                if (requestAmount > payableAmount)
                {
                    msg = @"支付金额大于应支付金额，请检查！".Localize();
                    return false;
                }
                // Only this path writes the amounts. A request of 40 against a balance of 60 and a
                // payable amount of 50 sets PayAmount and BookAmount to 40.
                this.PayAmount = requestAmount;
                this.BookAmount = this.PayAmount;
                return true;
            }
        }

        public override decimal? GetMaxPayAmount(PaymentCaculateContext context)
        {
            return Balance;
        }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            return this.PayAmount;
        }
    }
}
