/*
 * Request body for the split call: SeperateProductRequestModel wraps the SeperateProductDto that
 * NewSeparableViewModel fills and ProductSeperateServices posts.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    internal class SeperateProductRequestModel : BaseApiModel
    {
        public SeperateProductDto dto { set; get; }
    }

    /// <summary>
    /// 商品分割
    /// </summary>
    internal class SeperateProductDto
    {
        /// <summary>
        /// NewSeparableViewModel generates a fresh value for each submission.
        /// </summary>
        public long uid { set; get; }
        public long cashierUid { set; get; }
        public long beSeparateProductUid { set; get; }
        public long productUnitUid { set; get; }
        public decimal useQuantity { set; get; }

        public decimal buyPrice { set; get; }
        public decimal totalBuyPrice { set; get; }
        public List<SeperateProductDtoItem> finishedProductList { set; get; }
    }
}
