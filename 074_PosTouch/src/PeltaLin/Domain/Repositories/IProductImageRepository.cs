/*
 * Reads a product's default image by uid, or the images for an array of product uids.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductImageRepository
    {
        ProductImage GetDefaultProductImageByProductId(long productUId);

        IEnumerable<ProductImage> GetProductImageByProductIds(long[] productUIds);
    }
}
