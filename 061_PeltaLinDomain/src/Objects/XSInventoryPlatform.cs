using System;
using System.Collections.Generic;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询商品销售量和库存量
    /// </summary>
    [Serializable]
    public class QueryProductSaleSummaryRequest : BaseApiModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endDate { get; set; }

    }


    /// <summary>
    /// 查询商品销售量和库存量
    /// </summary>
    [Serializable]
    public class QueryProductSaleSummaryResponse : ApiResult
    {
        /// <summary>
        /// 获取的数据
        /// </summary>
        public List<ProductSaleSummaryItem> data { get; set; }

    }


    /// <summary>
    /// 查询商品销售量和库存量返回在上明细
    /// </summary>
    [Serializable]
    public class ProductSaleSummaryItem
    {
        /// <summary>
        /// 商户
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 商品
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 商品类别
        /// </summary>
        public long productCategoryUid { get; set; }
        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 是否有最小库存时这个才会产生值，最小库存预警需要关注
        /// </summary>
        public decimal minStock { get; set; }
        /// <summary>
        /// 库存量返回库存量的字段
        /// </summary>
        public decimal stock { get; set; }
        /// <summary>
        /// 销售额
        /// </summary>
        public decimal totalAmount { get; set; }

    }
}
