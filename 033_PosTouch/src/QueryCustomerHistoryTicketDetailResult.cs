/*
 * Response whose data is a single ticket in the TicketAddRequestModel.Ticket shape.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketDetailResult : NewJsonResult
    {
        public new TicketAddRequestModel.Ticket data { get; set; }
    }
}
