using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Per-product discount line from a coupon.
    /// </summary>
    [Serializable]
    public class ThirdPartyCouponDiscountInfoV2
    {
        /// <summary>
        /// long 商家Uid
        /// </summary>
        public long BusinessUid { get; set; }

        /// <summary>
        /// long 商品Uid
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// decimal 商品数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// decimal 商品总价
        /// </summary>
        public decimal TotalPrice { get; set; }

        /// <summary>
        /// decimal 抵扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        public long PromotionComboGroupBatchUid { get; set; }

        public long PromotionComboGroupUid { get; set; }

        /// <summary>
        /// Sets QuantityForItem back to the full Quantity before it is allocated again.
        /// </summary>
        public void ResetQuantityForItem()
        {
            QuantityForItem = Quantity;
        }

        /// <summary>
        /// Working quantity that starts from Quantity after ResetQuantityForItem.
        /// </summary>
        public decimal QuantityForItem { get; set; }

        /// <summary>
        /// Set only inside this assembly.
        /// </summary>
        public ThirdPartyCouponDiscountInfoV2ToGroup DiscountInfoV2ToGroup { get; internal set; }
    }
}
