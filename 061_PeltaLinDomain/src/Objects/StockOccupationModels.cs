using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 库存占用查询请求模型
    /// </summary>
    [Serializable]
    internal class QueryStockOccupationRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderSn { get; set; }

        /// <summary>
        /// 产品UID集合
        /// </summary>
        public IEnumerable<long> productUidList { get; set; }
    }

    /// <summary>
    /// 库存占用查询返回模型
    /// </summary>
    [Serializable]
    public class QueryStockOccupationResponseModel
    {
        /// <summary>
        /// 商品占用列表
        /// </summary>
        public IEnumerable<ProductStockOccupation> productStockList { get; set; }

        /// <summary>
        /// 商品占用详情集合
        /// </summary>
        public IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList { get; set; }
    }

    /// <summary>
    /// 按产品UID查询库存请求模型
    /// </summary>
    [Serializable]
    internal class QueryStockByProductUidsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 产品UID集合
        /// </summary>
        public List<long> productUids { get; set; }
    }
}
