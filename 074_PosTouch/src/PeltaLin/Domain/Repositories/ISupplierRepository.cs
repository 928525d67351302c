/*
 * Declares a read of the full supplier list.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ISupplierRepository
    {
        IEnumerable<Supplier> GetSupplierList();
    }
}
