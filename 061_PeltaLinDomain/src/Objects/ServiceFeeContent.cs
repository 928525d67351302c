/*
 * Groups the inputs of a service-fee check: total amount, head count, check time, table and ticket
 * group.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class ServiceFeeContent
    {
        public decimal TotolAmount { get; set; }
        public int PeopleCount { get; set; }
        public DateTime CheckDateTime { get; set; }
        public long TableUid { get; set; }
        public long TicketGroupUid { get; set; }
    }
}
