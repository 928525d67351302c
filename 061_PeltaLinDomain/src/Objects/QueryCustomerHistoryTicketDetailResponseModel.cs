/*
 * ApiResult holding one TicketAddRequestModel.Ticket as its data.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerHistoryTicketDetailResponseModel : ApiResult
    {
        public TicketAddRequestModel.Ticket data { get; set; }
    }
}
