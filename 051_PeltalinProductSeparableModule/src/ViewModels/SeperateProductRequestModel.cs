/*
 * Wraps the split details under a dto property for the API request.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    /// <summary>
    /// 拆分商品请求
    /// </summary>
    class SeperateProductRequestModel : BaseApiModel
    {
        public SeperateProductDto dto { get; set; }
    }
}
