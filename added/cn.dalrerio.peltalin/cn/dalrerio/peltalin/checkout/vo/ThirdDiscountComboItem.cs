using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A combo (set of products sold together) a third-party discount covers.
    /// </summary>
    [Serializable]
    public class ThirdDiscountComboItem : ThirdDiscountItem
    {
        public long promotionComboGroupUId { get; set; }

        public long promotionComboGroupBatchUid { get; set; }

        public decimal quantity { get; set; }

        public decimal? sellPrice { get; set; }

        public List<ThirdDiscountProductItem> products { get; set; }
    }
}
