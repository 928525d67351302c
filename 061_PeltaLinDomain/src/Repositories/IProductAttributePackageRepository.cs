/*
 * Declares one parameterless query that returns attribute packages as a list.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductAttributePackageRepository
    {
        List<ProductAttributePackage> GetAll();
    }
}
