/*
 * Extends StockFlow with the handover's owning user, the counterpart accounts before and after it,
 * and whether it must be confirmed. Its item list uses HistoryStockFlowItem, so each line carries
 * its product details for display of past handover records.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class HistoryStockFlow : StockFlow
    {
        /// <summary>
        /// 交接单需要确认
        /// </summary>
        public bool confirmationRequired { get; set; }

        /// <summary>
        /// 所属用户
        /// </summary>
        public Owner user { get; set; }

        /// <summary>
        /// 下一批交接记录对应的对方账号
        /// </summary>
        public Owner nextStockFlowUser { get; set; }
        
        /// <summary>
        /// 交接人
        /// </summary>
        public Owner fromStockFlowUser { get; set; }

        /// <summary>
        /// 交接单商品
        /// </summary>
        public List<HistoryStockFlowItem> stockFlowItems { get; set; }
    }
}
