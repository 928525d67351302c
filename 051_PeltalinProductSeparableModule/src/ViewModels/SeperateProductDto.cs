/*
 * Carries one split request: the product being split and its unit, the quantity used with its
 * purchase cost, and the finished products it yields.
 */
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    /// <summary>
    /// 商品拆分
    /// </summary>
    class SeperateProductDto
    {
        public long uid { get; set; }

        public long cashierUid { get; set; }

        public long beSeparateProductUid { get; set; }

        public long productUnitUid { get; set; }

        public decimal useQuantity { get; set; }

        public decimal buyPrice { get; set; }

        public decimal totalBuyPrice { get; set; }

        public List<SeperateProductDtoItem> finishedProductList { get; set; }
    }
}
