/*
 * Declares product image lookups: the default image of one product, images for an array of product
 * UIds, and an SPU image record looked up by an SPU string.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductImageRepository
    {
        /// <summary>
        /// 根据商品id获得商品
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        ProductImage GetDefaultProductImageByProductId(long productUId);

        IEnumerable<ProductImage> GetProductImageByProductIds(long[] productUIds);

        ProductSpuImage GetImagePathBySpu(string spu);
    }
}
