/*
 * Records a ticket's items list and its total, unpaid, original total and quantity figures at one
 * moment so they can later be written back onto the same ticket. Restore overwrites whatever the
 * ticket holds at that time with the captured values, and it can be called more than once because
 * the captured fields never change.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public sealed class CouponCalculatedItemsSnapshot
    {
        private readonly V_Ticket ticket;
        private readonly List<V_TicketItem> calculatedItems;
        private readonly decimal calculatedTotalAmount;
        private readonly decimal calculatedUnpaidAmount;
        private readonly decimal calculatedOriginalTotalAmount;
        private readonly decimal calculatedQuantity;

        private CouponCalculatedItemsSnapshot(V_Ticket ticket)
        {
            if (ticket == null) throw new ArgumentNullException("ticket");

            this.ticket = ticket;
            // Keeps the list object itself without copying it here, so in-place edits to that list
            // are not undone by Restore.
            this.calculatedItems = ticket.Items;
            this.calculatedTotalAmount = ticket.TotalAmount;
            this.calculatedUnpaidAmount = ticket.UnpaidAmount;
            this.calculatedOriginalTotalAmount = ticket.OriginalTotalAmount;
            this.calculatedQuantity = ticket.Quantity;
        }

        public static CouponCalculatedItemsSnapshot Capture(V_Ticket ticket)
        {
            return new CouponCalculatedItemsSnapshot(ticket);
        }

        public void Restore()
        {
            ticket.Items = calculatedItems;
            ticket.TotalAmount = calculatedTotalAmount;
            ticket.UnpaidAmount = calculatedUnpaidAmount;
            ticket.OriginalTotalAmount = calculatedOriginalTotalAmount;
            ticket.Quantity = calculatedQuantity;
        }
    }
}
