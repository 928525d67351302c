using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户端通过POST方式分页方式读取交接单
    /// </summary>
    [Serializable]
    public class QueryStockFlowPagesRequestModel : BaseApiModel
    {
        /// <summary>
        /// 需要查询的stockflowtype类型,不传表示不限制
        /// </summary>
        public List<Int32> confirmedValues { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        public Int32 currentPage { get; set; } = 0;

        /// <summary>
        /// 每页数量
        /// </summary>
        public Int32 defaultPageSize { get; set; } = 8;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 不包含当前传入时间
        /// </summary>
        public DateTime excludeEndTime { get; set; } = DateTime.Now;
    }
}
