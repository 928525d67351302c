/*
 * Declares brand lookups: brands for any number of product UIds through a params array, and a
 * parameterless listing for the label printing screen.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductBrandRepository
    {
        /// <summary>
        /// 获取商品的品牌
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        IEnumerable<ProductBrand> GetBrandsByProductUid(params long[] productUid);

        /// <summary>
        /// 标签打印界面获取品牌
        /// 借用调拨权限
        /// </summary>
        /// <returns></returns>
        IEnumerable<ProductBrand> GetAllBrandsForLabelPrint();
    }
}
