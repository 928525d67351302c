/*
 * Quantity of a discount tied to a promotion combo group and batch; the per-item batch uid may be
 * null.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ThirdPartyCouponDiscountInfoV2ToGroup
    {
        public long PromotionComboGroupBatchUid { get; set; }

        public long PromotionComboGroupUid { get; set; }

        public long? PromotionComboGroupBatchUidForItem { get; set; }

        public decimal Quantity { get; set; }
    }
}
