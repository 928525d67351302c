using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询报损库存阈值请求模型
    /// </summary>
    [Serializable]
    public class QueryDiscardInventoryThresholdRequestModel : BaseApiModel
    {
        /// <summary>
        /// 商品UidList
        /// </summary>
        public List<long> productUids { get; set; }
    }

    /// <summary>
    /// 报损库存阈值信息项
    /// </summary>
    [Serializable]
    public class DiscardInventoryThreshold
    {
        /// <summary>
        /// 商品Uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 库存阈值
        /// </summary>
        public decimal threshold { get; set; }
    }
}
