/*
 * Declares one read that returns every ProductAttributePackage as a list.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductAttributePackageRepository
    {
        List<ProductAttributePackage> GetAll();
    }
}
