/*
 * Declares color and size lookups: groups, entries by group UId or all of them, base records, and
 * one save of a base record that reports a bool.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductColorSizeRepository
    {
        List<ProductColorSizeGroup> GetProductColorSizeGroupList();

        List<ProductColorSize> GetProductColorSizeByGroupUId(long groupUId);

        List<ProductColorSize> GetProductColorSizeList();

        List<ProductColorSizeBase> GetProductColorSizeBaseList();

        bool SaveProductColorSizeBase(ProductColorSizeBase model);
    }
}
