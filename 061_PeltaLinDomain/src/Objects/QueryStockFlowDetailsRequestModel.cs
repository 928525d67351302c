using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户端通过id串方式读取交接单
    /// </summary>
    [Serializable]
    public class QueryStockFlowDetailsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 出入库单Id集合
        /// </summary>
        public List<long?> stockFlowUids { get; set; }
    }
}
