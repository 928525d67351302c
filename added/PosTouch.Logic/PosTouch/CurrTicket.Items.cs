using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    internal static partial class CurrTicket
    {
        /// <summary>A line added to a ticket (the seat fee of a table an order moves to), its quantity and amount counted in.</summary>
        internal static void SetItem(V_Ticket ticket, V_TicketItem item)
        {
            if (ticket == null || item == null)
            {
                return;
            }
            if (ticket.Items == null)
            {
                ticket.Items = new List<V_TicketItem>();
            }
            var quantity = ticket.Items.Count == 0 ? 0m : ticket.Quantity;
            var totalAmount = ticket.Items.Count == 0 ? 0m : ticket.TotalAmount;
            ticket.Items.Add(item);
            ticket.Quantity = quantity + item.Quantity;
            ticket.TotalAmount = totalAmount + item.Subtotal;
        }
    }
}
