/*
 * Response on NewJsonResult whose data holds a single CustomerLatestSellTicket.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerLatestSellTicketInTimeRangeResult : NewJsonResult
    {
        public CustomerLatestSellTicket data { get; set; }
    }
}
