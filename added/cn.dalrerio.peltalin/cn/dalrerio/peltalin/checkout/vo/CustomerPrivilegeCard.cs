/*
 * Holds a privilege card as read for the order and has no behaviour of its own; the prices,
 * available times and maximum discount are nullable and can be unset, while the usage limits are
 * plain ints that default to 0.
 */
using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A customer privilege card the customer uses for the order.
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCard
    {
        public long uid { get; set; }

        public long cardRuleUid { get; set; }

        public DateTime? avaliableStartTime { get; set; }

        public DateTime? avaliableEndTime { get; set; }

        public decimal? originalPrice { get; set; }

        public decimal? buyPrice { get; set; }

        public int? avaliableTimes { get; set; }

        public int usageLimitTimes { get; set; }

        public int usageLimitType { get; set; }

        public int usageLimitTickets { get; set; }

        public decimal? maxDiscountAmount { get; set; }

        public List<CustomerPrivilegeCardItem> items { get; set; }
    }
}
