/*
 * ApiResult listing per-rule discount usage for a customer. data is a public field rather than a
 * property. Each item pairs rule and customer ids with total, open-limit and counted usage numbers
 * and a canUse flag with its reason.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class QueryUsePromotionRuleDisctountTimesResponseModel: ApiResult
    {
        public List<PromotionRuleDisctountTimesItem> data;
    }

    public class PromotionRuleDisctountTimesItem
    {
        public string activityName { get; set; }
        public string activityType { get; set; }
        public long customerUid { get; set; }
        public long customerUserId { get; set; }
        /// <summary>
        /// id and promotionRuleUserId are strings, while customerUid and promotionRuleUid are
        /// longs, so comparing them across types needs a conversion.
        /// </summary>
        public string id { get; set; }
        public long promotionRuleUid { get; set; }
        public string promotionRuleUserId { get; set; }
        public int totalDiscountTimes { get; set; }
        public int openLimitDiscountTimes { get; set; }
        public string updateDatetime { get; set; }
        public string canNotUseReason { get; set; }
        public int canUse { get; set; }
        /// <summary>
        /// customerLimitTimes and usageLimitType are nullable and can be absent. usageLimitTimes is
        /// a plain int and defaults to 0.
        /// </summary>
        public long? customerLimitTimes { get; set; }
        public int? usageLimitType { get; set; }
        public int usageLimitTimes { get; set; }
        public DateTime countStartTime { get; set; }
        public int useTimesFromCountStartTime { get; set; }
    }
}
