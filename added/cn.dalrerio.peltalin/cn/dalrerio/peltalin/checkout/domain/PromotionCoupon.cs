/*
 * Holds the fields of a coupon template and has no behaviour; the start and end dates are nullable
 * and may be unset, while the available begin and end are TimeSpan values, which are never null
 * and default to zero.
 */
using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A promotion coupon (template) as the checkout reads it.
    /// </summary>
    [Serializable]
    public class PromotionCoupon
    {
        public long Uid { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public TimeSpan AvaliableBeginTime { get; set; }

        public TimeSpan AvaliableEndTime { get; set; }

        public int AvaliableQuantity { get; set; }

        public int CodeLength { get; set; }

        public string CouponTemplate { get; set; }

        public int? CountAmountInUse { get; set; }
    }
}
