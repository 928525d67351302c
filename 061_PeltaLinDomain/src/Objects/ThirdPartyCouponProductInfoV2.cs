namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Product line sent to the coupon service, carrying combo grouping and the receivable amounts.
    /// </summary>
    public partial class ThirdPartyCouponProductInfoV2
    {
        /// <summary>
        /// long 商家Uid
        /// </summary>
        public long businessUid { get; set; }

        /// <summary>
        /// long 组合子单Uid
        /// </summary>
        public long? batchAddUid { get; set; }

        /// <summary>
        /// long 商品Uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// string 商品条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// string 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// decimal 商品数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// decimal 应收金额（折扣后）
        /// </summary>
        public decimal shouldReceivedMoney { get; set; }

        /// <summary>
        /// decimal 应收金额（折扣后，单价加上口味金额）仅作部分第三方渠道查询时使用
        /// </summary>
        public decimal? shouldReceivedMoneyWithTaste { get; set; }

        /// <summary>
        /// string  美团rbx分配，用于合作方供货价结算，以ticket为维度，如存在同一订单中的组合中存在两种以上的同一套餐product，即同一组合分组
        /// </summary>
        public string promotionComboGroupBatchUid { get; set; }

        /// <summary>
        /// long 组合分组Uid,搭配产品使用时为0
        /// </summary>
        public long? promotionComboGroupUid { get; set; }

        /// <summary>
        /// int 搭配总数，当promotionComboGroupUid > 0时，此数传值有效
        /// </summary>
        public int? promotionComboGroupQuantity { get; set; }
    }
}
