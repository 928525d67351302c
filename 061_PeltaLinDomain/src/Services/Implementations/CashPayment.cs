/*
 * Calculates a cash payment that allows change. Caculate takes the amount still owed, or an
 * explicit cash amount from the context, as the amount to pay. It takes what was tendered from the
 * requested amount, or the owed amount when the request is zero. The difference becomes change,
 * which is written back to the context as ChangeAmount. A shortfall either fails in single-pay
 * mode or books only what was received. The ticket record adds the tendered amount and change to
 * the base record.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 现金付款
    /// </summary>
    public class CashPayment : RecordPayment
    {
        public const int PAYCODE = 1;
        public CashPayment()
            : base(PAYCODE, "现金".Localize(), "现金")
        {
            //此处这是现金的计算优先级最低
            CaculatePriority = 500;
        }

        /// <summary>
        /// 找零
        /// </summary>
        public decimal Change { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal ReceivedAmount { get; set; }

        /// <summary>
        /// 现金应收金额
        /// </summary>
        public decimal CashPayableAmount { get; set; }

        public override TicketPayment BuildTicketPayment()
        {
            var back = base.BuildTicketPayment();
            // The ticket amount is BookAmount, which can be lower than the owed amount when cash
            // ran short.
            back.Amount = this.BookAmount;
            back.Change = this.Change;
            back.ReceivedAmount = this.ReceivedAmount;
            return back;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;

            // A negative payable amount with a deposit means money goes back: payable -20 books 0
            // and gives 20 as change.
            if (context.PayableAmount < decimal.Zero && context.Deposit > decimal.Zero)
            {
                this.BookAmount = decimal.Zero;
                this.Change = Math.Abs(context.PayableAmount);
                this.CurrentContext.ChangeAmount = this.Change;
                return true;
            }

            var totalAmount = Math.Abs(context.OrderAmount);
            var payableAmount = Math.Abs(context.PayableAmount);
            // Magnitudes are used, so refund orders with negative amounts go through the same
            // arithmetic.
            var paidAmount = Math.Abs(context.GetPaidAmount(this));
            var requestPayAmount = Math.Abs(context.RequestPayAmount);


            //现金支持找零操作
            var ramounmt = payableAmount - paidAmount;
            // An explicit cash amount in the context replaces the computed remainder.
            ramounmt = context.RequestCashPayAmount ?? ramounmt;

            //0, mean Full pay，  Current payment will be selected and pieces of  calculation become disabled.
            if (requestPayAmount == decimal.Zero && ramounmt >= decimal.Zero)
            {
                // Example: payable 100, paid 30 and request 0 give 70 received and no change.
                this.ReceivedAmount = ramounmt;
            }
            else
            {
                // Example: payable 100, paid 30 and request 100 give 70 to pay, 100 received and
                // 30 change.
                this.ReceivedAmount = requestPayAmount;
            }

            this.CashPayableAmount = this.PayAmount = ramounmt;

            //Change=ReceivedAmount- PayAmount

            this.Change = this.ReceivedAmount - this.PayAmount;

            //交款赊账模式，禁止收银员选择现金，
            if (context.UseSinglePayMode)
            {
                if (this.Change < decimal.Zero)
                {
                    // Single-pay mode refuses partial cash, so a negative change fails the
                    // calculation.
                    msg = "Key_收取现金不足订单金额".Localize("Full", "收取现金不足订单金额！");
                    return false;
                }
            }

            if (this.Change < decimal.Zero)
            {
                // Example: 70 owed and 50 tendered books and pays 50 with no change, leaving 20
                // for other payments.
                this.BookAmount = this.ReceivedAmount;
                this.PayAmount = this.ReceivedAmount;

                this.CurrentContext.ChangeAmount = decimal.Zero;
                this.Change = decimal.Zero;
            }
            else
            {
                this.BookAmount = this.PayAmount;
                this.CurrentContext.ChangeAmount = this.Change;
            }
            return true;
        }
    }
}
