/*
 * Response that carries, as a list, the matched history tickets, using the ticket type nested in
 * TicketAddRequestModel.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketSimpleDetailsResponeModel : NewJsonResult
    {
        public List<TicketAddRequestModel.Ticket> data { get; set; }
    }
}
