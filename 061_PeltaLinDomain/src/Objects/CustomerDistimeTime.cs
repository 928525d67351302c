/*
 * Holds per-customer discount counters and time bounds tied to a category: daily and period
 * maximums, a remaining count, today's ticket count, and the record's own times.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerDistimeTime
    {
        public DateTime? createDateTime { get; set; }

        public long createUserId { get; set; }

        public long customerCategoryUid { get; set; }

        public long customerUid { get; set; }

        public int enable { get; set; }

        public DateTime? expiryDateTime { get; set; }

        public DateTime? limitStartTime { get; set; }

        /// <summary>
        /// The counters are nullable, so null marks an unset value that is distinct from 0.
        /// </summary>
        public int? maxDiscountTimeInDay { get; set; }

        public int? maxDiscountTimeInValidPeriod { get; set; }

        public int? maxDiscountTimeRemaining { get; set; }

        public int? todayDiscountTicketNum { get; set; }

        public long uid { get; set; }

        public DateTime? updateDateTime { get; set; }
    }
}
