using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Use counts of a customer privilege card (CardItemId 0) or of one of its items, counted against the card limits.
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeLimit
    {
        public long CardItemId { get; set; }

        public long CardUid { get; set; }

        public long PromotionRuleUid { get; set; }

        public int CustomerTotalTimes { get; set; }

        public int DayTotalTimes { get; set; }

        public int WeekTotalTimes { get; set; }

        public int MonthTotalTimes { get; set; }

        public int DayTotalTickets { get; set; }

        public int WeekTotalTickets { get; set; }

        public int MonthTotalTickets { get; set; }
    }
}
