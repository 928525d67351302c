namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #region Codegeneration coming from MDF
    /// <summary>
    /// 库存出库单修改消息
    /// </summary>
    [Serializable]
    public class StockFlowOutNotify
    {
        /// <summary>
        /// 原始单据uid
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 出库单类型 1 领用 2 调拨 3 销售出库
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 客户UID
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 信息集合
        /// </summary>
        public List<StockFlowOutNotifyItem> Items { get; set; }
    }
    #endregion
}
