/*
 * Response on NewJsonResult whose data holds one QueryCustomerHistoryTicketResult.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketResponeModel : NewJsonResult
    {
        public QueryCustomerHistoryTicketResult data { get; set; }
    }
}
