/*
 * Declares reads of product attributes and attribute packages for a product uid, one attribute by
 * uid, and all attributes.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductAttributeRepository
    {
        /// <summary>
        /// packageUId is nullable, so a call need not name a package.
        /// </summary>
        IEnumerable<ProductAttribute> GetProductAttributes(long productUId, long? packageUId);

        IEnumerable<ProductAttributePackage> GetProductAttributePackage(long productUId);

        ProductAttribute GetProductAttributeByUid(long productAttributeUid);

        IEnumerable<ProductAttribute> GetProductAttributeAll();
    }
}
