/*
 * Page of history tickets. Its postBackParameter can be copied into the next
 * QueryCustomerHistoryTicketRequestModel. It has no ApiResult base.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerHistoryTicketResponseModel
    {
        public PostBackParameter postBackParameter { get; set; }
        public List<TicketAddRequestModel.Ticket>result { get; set; }
        public int pageSize { get; set; }


    }
}
