/*
 * Holds one combo matching condition: the promotion combo group and add-batch it refers to, the
 * package quantity wanted, and the basket items matched so far.
 */
using cn.dalrerio.peltalin.checkout.vo;
using System.Collections.Generic;


namespace PosTouch
{
    /// <summary>
    /// 需求匹配条件
    /// </summary>
    class ExpectMatchItem
    {
        /// <summary>
        /// The list starts empty so callers can add matched items without a null check.
        /// </summary>
        public ExpectMatchItem()
        {
            PackageBasketItems = new List<BasketItem>();
        }

        /// <summary>
        /// 套餐中的类别Id，对应Promotion中的PromotionComboGroup
        /// </summary>
        public long PromotionComboGroupUId { get; set; }

        /// <summary>
        /// 换菜结果的UId，对应Promotion中的PromotionComboGroupAddBatch
        /// </summary>
        public long PromotionComboGroupAddBatchUId { get; set; }

        /// <summary>
        /// 套餐数量
        /// </summary>
        public decimal PackageQuantity { get; set; }

        /// <summary>
        /// 套餐已匹配的商品
        /// </summary>
        public List<BasketItem> PackageBasketItems { get; set; }
    }
}
