using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 分页游标方式查询交接单
    /// </summary>
    [Serializable]
    public class QueryStockFlowPagesByStartOfSetRequestModel : BaseApiModel
    {
        /// <summary>
        /// 集合起始位置 0开始
        /// </summary>
        public int startOfSet { get; set; } = 0;

        /// <summary>
        /// 每页数量
        /// </summary>
        public Int32 defaultPageSize { get; set; } = 10;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 不包含当前传入时间
        /// </summary>
        public DateTime excludeEndTime { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// 分页游标方式查询交接单返回数据
    /// </summary>
    [Serializable]
    public class QueryStockFlowPagesByStartOfSetResultModel : ApiResult
    {
        /// <summary>
        /// 出入库单集合
        /// </summary>
        public List<StockFlowDetail> data { get; set; }
    }
}
