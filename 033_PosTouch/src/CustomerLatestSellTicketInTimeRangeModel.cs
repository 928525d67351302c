/*
 * Request and response pair for fetching a member's latest sale ticket within a time range. The
 * request carries the member uid and the startTime and endTime bounds. The response's data reuses
 * the ticket fields of TicketAddRequestModel.Ticket through an empty subclass.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerLatestSellTicketInTimeRangeModel : BaseApiModel
    {
        public CustomerLatestSellTicketInTimeRangeModel()
        {
        }

        public CustomerLatestSellTicketInTimeRangeModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 会员标识
        /// </summary>
        public long customerUid { get; set; }

        public DateTime startTime { get; set; }

        public DateTime endTime { get; set; }
    }

    [Serializable]
    class CustomerLatestSellTicketInTimeRangeResult : NewJsonResult
    {
        public CustomerLatestSellTicket data { get; set; }
    }

    /// <summary>
    /// Adds no members of its own, so every field comes from TicketAddRequestModel.Ticket.
    /// </summary>
    [Serializable]
    class CustomerLatestSellTicket : TicketAddRequestModel.Ticket
    {
        
    }
}
