/*
 * Carries the ticket to reverse together with its uid, payments and items. Conditions require the
 * ticket and a non-empty payment list, and channels also require the item list.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    public class TicketReverseServiceRequestModel
    {
        public long TicketSourceUid
        {
            get;
            set;
        }

        public Ticket TicketSource
        {
            get;
            set;
        }

        public IEnumerable<TicketPayment> TicketPaymentsSource
        {
            get;
            set;
        }

        public IEnumerable<TicketItem> TicketItemsSource
        {
            get;
            set;
        }
    }
}
