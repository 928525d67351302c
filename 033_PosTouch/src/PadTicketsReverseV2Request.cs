/*
 * Request body listing tickets to reverse, each with ticket uid, cashier uid, reversal time and
 * remark; it declares no constructor, so no credentials are copied from an Owner here.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class PadTicketsReverseV2Request : BaseApiModel
    {
        public List<ReverTicketItem> reverTicketItems { get; set; }
    }

    [Serializable]
    class ReverTicketItem
    {
        public long ticketUid { get; set; }

        public long cashierUid { get; set; }

        public DateTime reverTime { get; set; }

        public string remark { get; set; }
    }
}
