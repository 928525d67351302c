/*
 * ApiResult carrying a list of TicketAddRequestModel.Ticket for the simple-details history query.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerHistoryTicketSimpleDetailsResponeModel : ApiResult
    {
        public List<TicketAddRequestModel.Ticket> data { get; set; }
    }
}
