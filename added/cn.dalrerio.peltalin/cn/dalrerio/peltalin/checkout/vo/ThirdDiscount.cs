using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A discount a third party (another platform's coupon) gives the order, with the lines it covers.
    /// </summary>
    [Serializable]
    public class ThirdDiscount
    {
        public decimal discountAmount { get; set; }

        public decimal incomeAmount { get; set; }

        public string discountCode { get; set; }

        public string discountGroupName { get; set; }

        public string discountName { get; set; }

        public string discountType { get; set; }

        public int discountTimes { get; set; }

        public long discountRuleUid { get; set; }

        public long promotionRuleUserId { get; set; }

        public List<ThirdDiscountItem> items { get; set; }

        public ThirdDiscountRuleItem ruleItem { get; set; }
    }
}
