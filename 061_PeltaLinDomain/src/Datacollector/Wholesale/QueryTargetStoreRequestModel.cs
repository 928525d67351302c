using System;
using System.Collections.Generic;
using PeltaLin;

namespace Datacollector.Wholesale
{
    /// <summary>
    /// 批量查询产品 转入方 商品档案 是否已存在的请求模型
    /// </summary>
    [Serializable]
    class QueryTargetStoreRequestModel : BaseApiModel
    {        
        /// <summary>
        /// 商品Uids
        /// </summary>
        public List<long> productUids { get; set; }
        /// <summary>
        /// 转入方门店Uid
        /// </summary>
        public int targetUserId { get; set; }
    }
    /// <summary>
    /// 商品转入价格
    /// </summary>
    [Serializable]
    class ProductTransPrice
    {
        /// <summary>
        /// 商品Uid
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 商品转入价格
        /// </summary>
        public decimal outPrice { get; set; }
    }
    /// <summary>
    /// 商品转入状态
    /// </summary>
    [Serializable]
    class ProductTransState
    {
        /// <summary>
        /// 商品Uid
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 转入方门店允许转入 转出方门店商品 0禁止 1允许
        /// </summary>
        public int accessTransfer { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}
