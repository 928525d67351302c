/*
 * Models a payment that is only recorded, with no external provider involved. It is marked Paid on
 * construction and always emits exactly one ticket record built from its amount, discount, code
 * and name. InitWithTicketPayment restores the id, amount and discount from a saved record.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 记录支付方式
    /// </summary>
    public class RecordPayment : BasePayment
    {
        public RecordPayment(int payCode, string paymentName, string paymentStringId) : base(payCode)
        {
            this.PaymentName = paymentName;
            this.PaymentStringId = paymentStringId;
            // Paid immediately, since there is no external step to wait for.
            this.PayStatus = PayStatus.Paid;
        }

        public virtual string PaymentStringId { get; set; }

        public virtual TicketPayment BuildTicketPayment()
        {
            // Reads CurrentContext for the order id, so a context must be assigned first;
            // ReceivedAmount equals the paid amount unless a subclass overrides it.
            return new TicketPayment
            {
                UId = this.TicketPaymentId,
                Amount = this.PayAmount,
                PaymentDiscountAmount = this.PaymentDiscountAmount,
                PayMethod = this.PaymentStringId,
                PayMethodCode = this.GetPaymentCode(),
                PayMethodName = this.PaymentName,
                TicketUId = this.CurrentContext.OrderUId,
                ReceivedAmount = this.PayAmount
            };
        }

        public override void InitWithTicketPayment(TicketPayment ticketPayment)
        {
            // Only the id and amounts are restored; the name and code come from the constructor.
            this.TicketPaymentId = ticketPayment.UId;
            this.PayAmount = ticketPayment.Amount;
            this.PaymentDiscountAmount = ticketPayment.PaymentDiscountAmount;
        }

        /// <summary>
        /// <inheritdoc/>
        /// 生成交易记录
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            var back = this.BuildTicketPayment();
            return new TicketPayment[] { back };
        }
    }
}
