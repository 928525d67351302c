/*
 * Two serializable payloads: one carries a list of long ids on top of BaseApiModel, the other adds
 * a list of StockFlow records to ApiResult.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优化业务流水明细同步
    /// </summary>
    [Serializable]
    public class QueryStockFlowDetailByUidsRequtModel : BaseApiModel
    {
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public List<long> syncUids { get; set; }
    }

    /// <summary>
    /// 优化业务流水明细同步
    /// </summary>
    [Serializable]
    public class QueryStockFlowDetailByUidsRequestModel : ApiResult
    {
        /// <summary>
        /// The StockFlow records returned alongside the ApiResult fields.
        /// </summary>
        public List<StockFlow> data { get; set; }
    }
}
