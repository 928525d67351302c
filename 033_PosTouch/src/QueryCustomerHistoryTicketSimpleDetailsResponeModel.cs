/*
 * Response whose data is a list of tickets, hiding the base data member through the new modifier.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketSimpleDetailsResponeModel : NewJsonResult
    {
        public new List<PeltaLin.Domain.Objects.TicketAddRequestModel.Ticket> data { get; set; }
    }
}
