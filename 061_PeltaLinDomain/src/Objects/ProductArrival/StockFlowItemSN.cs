using System;

namespace PeltaLin.Domain.Objects.ProductArrival
{
    /// <summary>
    /// One serial number record per stock-arrival line. operateType holds 0, 1 or 2 and enabled
    /// holds 0 or 1, as the field notes list.
    /// </summary>
    [Serializable]
    public class StockFlowItemSN
    {
        /// <summary>
        /// 同步ID
        /// </summary>
        public long syncId { get; set; }
        /// <summary>
        /// 商品子项唯一标识（pos客户端)
        /// </summary>
        public long stockFlowItemId { get; set; }
        /// <summary>
        /// 操作人ID(pos客户端)
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 商品唯一标识
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// SN码
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 操作类型(0-入库1-领用2-退货)
        /// </summary>
        public short operateType { get; set; }
        /// <summary>
        /// 启用状态0-禁用1-启用  默认1
        /// </summary>
        public short enabled { get; set; }
        /// <summary>
        /// 入库时间
        /// </summary>
        public DateTime createdDateTime { get; set; }
        /// <summary>
        /// SN申请出库确认时间
        /// </summary>
        public DateTime? confirmDateTime { get; set; }
        /// <summary>
        /// SN申请出库驳回时间
        /// </summary>
        public DateTime? refuseDateTime { get; set; }
    }
}
