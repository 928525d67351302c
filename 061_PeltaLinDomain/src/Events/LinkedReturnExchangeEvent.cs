/*
 * Exposes one lazily created event instance for linked return-and-exchange handling, whose
 * arguments carry the source ticket, the returned items, the customer, and the IsHandled and
 * IsSuccess flags.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    public class LinkedReturnExchangeEvent : BaseEvent<LinkedReturnExchangeEventArgs>
    {
        private static LinkedReturnExchangeEvent current;

        public static LinkedReturnExchangeEvent Current
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (current == null)
                {
                    current = new LinkedReturnExchangeEvent();
                }
                return current;
            }
        }
    }

    public class LinkedReturnExchangeEventArgs : EventArgs
    {

        public Ticket SourceTicket { get; set; }

        public List<TicketItem> ReturnTicketItems { get; set; }

        public Customer Customer { get; set; }

        public bool IsHandled { get; set; }

        public bool IsSuccess { get; set; }

    }

}
