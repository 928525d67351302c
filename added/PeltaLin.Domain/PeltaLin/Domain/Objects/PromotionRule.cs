using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A promotion rule (row of promotionRule) as the promotion objects carry it (SdkPromotionRule /
    /// PromotionRule): Type names the promotion class (e.g. "PromotionGift"), RealType the rule's
    /// own type column; Modes is the comma list of the modes column, Paymethods the raw column.
    /// </summary>
    [Serializable]
    public class PromotionRule
    {
        public long UId { get; set; }

        public long UserId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string RealType { get; set; }

        public int UseType { get; set; }

        public int ForCustomer { get; set; }

        public string CronExpression { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public string ExcludeDateTime { get; set; }

        public bool EnjoyCustomerDiscount { get; set; }

        public string Paymethods { get; set; }

        public List<string> Modes { get; set; }
        /// <summary>The coupon the rule comes from (a coupon rule), when it has one (the web-order ticket's coupon remark reads it).</summary>
        public long? PromotionCouponUId { get; set; }
    }
}
