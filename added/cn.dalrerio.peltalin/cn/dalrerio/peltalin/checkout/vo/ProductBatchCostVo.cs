using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A product batch a basket line takes its stock from, and the quantity taken.
    /// </summary>
    [Serializable]
    public class ProductBatchCostVo
    {
        public long BatchUid { get; set; }

        public string BatchNo { get; set; }

        public decimal Quantity { get; set; }
    }
}
