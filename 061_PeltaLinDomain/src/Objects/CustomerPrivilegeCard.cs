/*
 * Models a customer's privilege card, its rule items, its payments and its usage counters.
 * CustomerPrivilegeCard and CustomerPrivilegeCardItem both have helpers that return a stored used
 * count only when usageLimitType matches the code the helper checks (1, 2 or 3), and 0 otherwise.
 * For a given record, at most one of a type's day, week and month helpers returns a nonzero value.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerPrivilegeCard
    {
        public int id { get; set; }

        public DateTime activeTime { get; set; }

        public DateTime avaliableEndTime { get; set; }

        public DateTime avaliableStartTime { get; set; }

        public decimal buyPrice { get; set; }

        public long cardRuleUid { get; set; }

        public long cardRuleUserId { get; set; }

        public long cashierUid { get; set; }

        public DateTime createTime { get; set; }

        public long createUserId { get; set; }

        public long customerUid { get; set; }

        public long customerUserId { get; set; }

        /// <summary>
        /// 当前会员是否可以使用
        /// </summary>
        public int currentUserCanUse { get; set; }

        /// <summary>
        /// The class never creates its lists, so items and payments are null unless assigned.
        /// </summary>
        public List<CustomerPrivilegeCardItem> items { get; set; }

        public string number { get; set; }

        public decimal originalPrice { get; set; }

        public string sourceFrom { get; set; }

        public int status { get; set; }

        public DateTime sysUpdateTime { get; set; }

        public long uid { get; set; }

        public List<CustomerPrivilegeCardPayment> payments { get; set; }

        /// <summary>
        /// 使用次数限制类型
        /// </summary>
        public int? usageLimitType { get; set; }

        /// <summary>
        /// 使用次数限制
        /// </summary>
        public int? usageLimitTimes { get; set; }

        /// <summary>
        /// 已经使用的次数
        /// </summary>
        public int? alreadyUseTimes { get; set; }

        /// <summary>
        /// 剩余可使用次数
        /// </summary>
        public int? canUseTimes { get; set; }

        /// <summary>
        /// 使用账单数限制
        /// </summary>
        public int? usageLimitTicketsNum { get; set; }

        /// <summary>
        /// 已经使用的账单数
        /// </summary>
        public int? alreadyUseTicketNum { get; set; }

        /// <summary>
        /// 还可以用账单数
        /// </summary>
        public int? canUseTicketNum { get; set; }

        /// <summary>
        /// 单次最大抵扣金额（抵扣后不足小数点的部分会丢弃，多个传0，单个为单个规则的maxDiscountAmount / remainingAmount）
        /// </summary>
        public decimal? maxDiscountAmount { get; set; }

        /// <summary>
        /// Returns alreadyUseTimes when usageLimitType is 1, and 0 otherwise. A null usageLimitType
        /// compares unequal to 1, so it also gives 0, and a null count gives 0. Example: type 1
        /// with 4 uses gives 4, while type 2 with 4 uses gives 0 here.
        /// </summary>
        public int GetDayTotalTimes()
        {
            if (usageLimitType != 1) return 0;
            return alreadyUseTimes == null ? 0 : (int)alreadyUseTimes;
        }

        /// <summary>
        /// Follows the same pattern for usageLimitType 2. Type 2 with 4 uses gives 4 here, while
        /// GetDayTotalTimes gives 0.
        /// </summary>
        public int GetWeekTotalTimes()
        {
            if (usageLimitType != 2) return 0;
            return alreadyUseTimes == null ? 0 : (int)alreadyUseTimes;
        }

        /// <summary>
        /// Follows the same pattern for usageLimitType 3.
        /// </summary>
        public int GetMonthTotalTimes()
        {
            if (usageLimitType != 3) return 0;
            return alreadyUseTimes == null ? 0 : (int)alreadyUseTimes;
        }

        /// <summary>
        /// Counts tickets instead of uses: returns alreadyUseTicketNum when usageLimitType is 1,
        /// and 0 otherwise or when the ticket count is null. The ticket helpers use the same
        /// usageLimitType as the times helpers, because the class has no separate ticket limit
        /// type.
        /// </summary>
        public int GetDayTotalTickets()
        {
            if (usageLimitType != 1) return 0;
            return alreadyUseTicketNum == null ? 0 : (int)alreadyUseTicketNum;
        }

        /// <summary>
        /// The ticket version of GetWeekTotalTimes, keyed on usageLimitType 2.
        /// </summary>
        public int GetWeekTotalTickets()
        {
            if (usageLimitType != 2) return 0;
            return alreadyUseTicketNum == null ? 0 : (int)alreadyUseTicketNum;
        }

        /// <summary>
        /// The ticket version of GetMonthTotalTimes, keyed on usageLimitType 3.
        /// </summary>
        public int GetMonthTotalTickets()
        {
            if (usageLimitType != 3) return 0;
            return alreadyUseTicketNum == null ? 0 : (int)alreadyUseTicketNum;
        }
    }

    /// <summary>
    /// A card item with its own usage limit fields. Its helpers read the item's own usageLimitType
    /// and alreadyUseTimes, not the parent card's, and it has no ticket helpers.
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCardItem
    {
        public DateTime avaliableEndTime { get; set; }

        public DateTime avaliableStartTime { get; set; }

        public long cardRuleItemId { get; set; }

        public long cardRuleUid { get; set; }

        public long cardRuleUserId { get; set; }

        public long cardUid { get; set; }

        public long customerUserId { get; set; }

        public int enable { get; set; }

        public int id { get; set; }

        public long targetRuleUid { get; set; }

        public long targetRuleUserId { get; set; }

        public int type { get; set; }

        public long uid { get; set; }

        public int? avaliableTimes { get; set; }

        /// <summary>
        /// 使用次数限制类型
        /// </summary>
        public int? usageLimitType { get; set; }

        /// <summary>
        /// 使用次数限制
        /// </summary>
        public int? usageLimitTimes { get; set; }

        /// <summary>
        /// 已经使用的次数
        /// </summary>
        public int? alreadyUseTimes { get; set; }

        /// <summary>
        /// 剩余可使用次数
        /// </summary>
        public int? canUseTimes { get; set; }

        /// <summary>
        /// Returns alreadyUseTimes only for usageLimitType 1. A null type or a null count gives 0,
        /// as on the card.
        /// </summary>
        public int GetDayTotalTimes()
        {
            if (usageLimitType != 1) return 0;
            return alreadyUseTimes == null ? 0 : (int)alreadyUseTimes;
        }

        public int GetWeekTotalTimes()
        {
            if (usageLimitType != 2) return 0;
            return alreadyUseTimes == null ? 0 : (int)alreadyUseTimes;
        }

        public int GetMonthTotalTimes()
        {
            if (usageLimitType != 3) return 0;
            return alreadyUseTimes == null ? 0 : (int)alreadyUseTimes;
        }
    }
}
