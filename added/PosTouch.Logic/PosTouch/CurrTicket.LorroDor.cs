using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    internal static partial class CurrTicket
    {
        /// <summary>
        /// A ticket other than the cart (a linked table's share of a group's order) priced by the till's checkout
        /// for the customer: its lines, total amount and quantity become the checkout's (kept as they are when the
        /// checkout fails). Returns the lines.
        /// </summary>
        internal static List<V_TicketItem> GetDiscountAfterResult(V_Ticket ticket, Customer customer)
        {
            if (ticket == null)
            {
                return new List<V_TicketItem>();
            }
            decimal totalAmount;
            decimal totalQuantity;
            var items = VTicketManager.GetDiscountAfterResult(ticket, customer, out totalAmount, out totalQuantity);
            ticket.Items = items;
            ticket.TotalAmount = totalAmount;
            ticket.Quantity = totalQuantity;
            return items;
        }
    }
}
