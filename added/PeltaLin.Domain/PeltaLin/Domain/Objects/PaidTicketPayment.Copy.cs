/*
 * Lets a PaidTicketPayment be built empty or filled field by field from a TicketPayment.
 */
namespace PeltaLin.Domain.Objects
{
    public partial class PaidTicketPayment
    {
        /// <summary>
        /// Declared because the copying constructor below would otherwise remove the implicit
        /// parameterless one.
        /// </summary>
        public PaidTicketPayment()
        {
        }

        /// <summary>A paid payment with the fields of the ticket's payment (a part payment or its refund).</summary>
        public PaidTicketPayment(TicketPayment ticketPayment)
        {
            // A null payment leaves every field at its default, the same result as the empty
            // constructor.
            if (ticketPayment == null)
            {
                return;
            }
            // UId and TicketUId are taken over unchanged, so the paid record keeps the payment's
            // own identifiers.
            UId = ticketPayment.UId;
            TicketUId = ticketPayment.TicketUId;
            PayMethod = ticketPayment.PayMethod;
            PayMethodCode = ticketPayment.PayMethodCode;
            PayMethodName = ticketPayment.PayMethodName;
            Amount = ticketPayment.Amount;
            ReceivedAmount = ticketPayment.ReceivedAmount;
            Change = ticketPayment.Change;
            PaymentId = ticketPayment.PaymentId;
            localOrderNo = ticketPayment.localOrderNo;
            externalOrderNo = ticketPayment.externalOrderNo;
            PaymentDiscountAmount = ticketPayment.PaymentDiscountAmount;
            ticketCashCouponPayItems = ticketPayment.ticketCashCouponPayItems;
            PaymentContent = ticketPayment.PaymentContent;
        }
    }
}
