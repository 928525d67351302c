using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking
{
    /// <summary>
    /// The payment of a web order that the web-order window checks out on the payment page (the
    /// bakery theme 5 and the appointment edition): the store-order payment over the order's cart
    /// ticket and customer; the ticket it saves carries the points the order rewards.
    /// </summary>
    public class SocketOrderPaymentCaculateContext : StoreOrderPaymentCaculateContext
    {
        private readonly decimal? ticketGaintPoint;

        public SocketOrderPaymentCaculateContext(V_Ticket shoppingcart, Customer customer, decimal? ticketGaintPoint)
            : base(shoppingcart, customer)
        {
            this.ticketGaintPoint = ticketGaintPoint;
        }

        /// <summary>The lines of the built ticket; the ticket takes the order's reward points before it is saved.</summary>
        public override List<TicketItem> BuildToTicketItems(PeltaLin.Domain.Objects.Ticket t)
        {
            if (ticketGaintPoint.HasValue)
            {
                t.TicketGaintPoint = ticketGaintPoint;
            }
            return base.BuildToTicketItems(t);
        }
    }
}
