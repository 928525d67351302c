using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 沽卖产品库存请求参数
    /// </summary>
    [System.Serializable]
    public class ProductStockRequestModel
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderSn { get; set; }
        /// <summary>
        /// 产品列表
        /// </summary>
        public  List<long> ProductUids { get; set; }
    }
    /// <summary>
    /// 库存返回结果
    /// </summary>
    public class ProductStockResponseModel
    {
        /// <summary>
        /// 产品库存
        /// </summary>
        public IEnumerable<ProductStock> ProductStocks { get; set; }

        /// <summary>
        /// 返回产品库存占用
        /// </summary>
        public IEnumerable<ProductStockOccupation> ProductStockList { get; set; }

        /// <summary>
        /// 返回产品库存占用明细
        /// </summary>
        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetailList { get; set; } 

    }
}
