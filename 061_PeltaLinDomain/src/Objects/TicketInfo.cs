/*
 * Bundles one Ticket with its items and payments and turns them into a
 * TicketAddRequestModel.Ticket. The constructor throws ArgumentException on a null ticket and
 * replaces null item or payment sequences with empty lists, so GetTicket's ToList calls never meet
 * null.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class TicketInfo
    {
        public TicketInfo(Ticket ticket, IEnumerable<TicketItem> ticketItems, IEnumerable<TicketPayment> ticketPayments)
        {
            if (ticket == null)
            {
                throw new System.ArgumentException(nameof(ticket));
            }

            Ticket = ticket;
            TicketItems = ticketItems ?? new List<TicketItem>();
            TicketPayments = ticketPayments ?? new List<TicketPayment>();
        }

        public Ticket Ticket { get; }

        public IEnumerable<TicketItem> TicketItems { get; }

        public IEnumerable<TicketPayment> TicketPayments { get; }

        public TicketAddRequestModel.Ticket GetTicket()
        {
            // The service is fetched from ObjectsContainer on each call, not at construction.
            var ticketService = Infrastructure.ObjectsContainer.GetObject<Services.ITicketServices>();
            return ticketService.ConvertTicketToRequest(Ticket, TicketItems.ToList(), TicketPayments.ToList(), true);

        }
    }
}
