/*
 * Response for stock occupation, carrying per-product occupation entries and their detail records
 * as domain types.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
namespace PeltaLin.HostExtension.Objects
{
    public class QueryStockOccupationResponseModel
    {
        /// <summary>
        /// 商品库存占用信息
        /// </summary>
        public IEnumerable<ProductStockOccupation> productStockList { get; set; }

        public IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList { get; set; }
    }
}
