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
    public class StockFlowOutReturnNotify
    {
        /// <summary>
        /// 原始单据uid
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 信息集合
        /// </summary>
        public List<StockFlowOutReturnNotifyItem> Items { get; set; }

    }
    #endregion
}
