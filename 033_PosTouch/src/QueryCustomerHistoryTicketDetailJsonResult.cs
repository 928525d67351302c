/*
 * Response whose data pairs one ticket with a list of refund tickets; both use the
 * TicketAddRequestModel.Ticket shape.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryRefunTicketsBySellTicketResult : NewJsonResult
    {
        public new QueryRefunTicketsBySellTicketData data { get; set; }
    }

    [Serializable]
    class QueryRefunTicketsBySellTicketData
    {
        public TicketAddRequestModel.Ticket ticket { get; set; }
        public List<TicketAddRequestModel.Ticket> refundTickets { get; set; }
    }
}
