using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 添加库存占用请求模型
    /// </summary>
    [Serializable]
    public class AddStockOccupationRequestModel:BaseApiModel
    {
        /// <summary>
        /// 产品库存占用明细列表
        /// </summary>
        public IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList { get; set; }
    }
}
