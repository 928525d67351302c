using System;

namespace PeltaLin.Domain.Objects.ProductArrival
{
    /// <summary>
    /// One batch row of a stock-arrival line; updateStock is the quantity held in this batch, and
    /// both dates may be null when the product is not tracked by date.
    /// </summary>
    [Serializable]
    public class StockFlowItemBatch
    {
        /// <summary>
        /// 同步ID
        /// </summary>
        public long syncId { get; set; }
        /// <summary>
        /// 入库记录ID
        /// </summary>
        public long stockFlowId { get; set; }
        /// <summary>
        /// 商品子项唯一标识（pos客户端与服务端都存在这个字段不为空)
        /// </summary>
        public long stockFlowItemId { get; set; }
        /// <summary>
        /// 商品唯一标识
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 批次编码
        /// </summary>
        public string batchNO { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? productionDate { get; set; }
        /// <summary>
        /// 保质期
        /// </summary>
        public DateTime? expiryDate { get; set; }
        /// <summary>
        /// 批次库存
        /// </summary>
        public decimal updateStock { get; set; }
        /// <summary>
        /// 赠品数量
        /// </summary>
        public decimal? giftQuantity { get; set; }
    }
}
