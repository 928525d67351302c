/*
 * Returns the items that belong to one pass product uid.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IPassProductItemRepository 
    {
        List<PassProductItem> GetPassProductByPassProductUid(long passProductUid);
    }
}
