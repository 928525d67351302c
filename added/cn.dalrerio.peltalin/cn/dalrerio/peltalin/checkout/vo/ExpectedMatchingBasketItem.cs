/*
 * Describes one basket line that a bind item expects, identified by batch and product, with the
 * quantity expected for each match; bind items look lines up and compare them by these values.
 */
using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A basket line (batch and product) a bind item expects, with the quantity expected per match.
    /// </summary>
    [Serializable]
    public class ExpectedMatchingBasketItem
    {
        /// <summary>
        /// Leaves the source product as 0.
        /// </summary>
        public ExpectedMatchingBasketItem(long batchUid, long productUid, decimal quantity)
            : this(batchUid, productUid, 0, quantity)
        {
        }

        public ExpectedMatchingBasketItem(long batchUid, long productUid, long sourceProductUid, decimal quantity)
        {
            BatchUid = batchUid;
            ProductUid = productUid;
            SourceProductUid = sourceProductUid;
            Quantity = quantity;
        }

        /// <summary>
        /// Bind items find and compare expected lines by BatchUid with ProductUid, and also
        /// Quantity when comparing; SourceProductUid plays no part.
        /// </summary>
        public long BatchUid { get; set; }

        public long ProductUid { get; set; }

        public long SourceProductUid { get; set; }

        public decimal Quantity { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it stays NORMAL_BASKET unless assigned.
        /// </summary>
        public ExpectMatchBasketType MatchType { get; set; }
    }
}
