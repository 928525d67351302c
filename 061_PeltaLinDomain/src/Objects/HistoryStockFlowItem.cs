using System;
using PosTouch;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 历史出入库单流水明细
    /// </summary>
    [Serializable]
    public class HistoryStockFlowItem : StockFlowItem
    {
        /// <summary>
        /// 商品
        /// </summary>
        public ProductSync productInfo { get; set; }
    }
}
