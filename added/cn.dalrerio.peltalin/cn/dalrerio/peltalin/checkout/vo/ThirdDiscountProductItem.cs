using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A product line a third-party discount covers.
    /// </summary>
    [Serializable]
    public class ThirdDiscountProductItem : ThirdDiscountItem
    {
        public long productUid { get; set; }

        public decimal quantity { get; set; }

        public decimal sellPrice { get; set; }

        public long batchUid { get; set; }
    }
}
