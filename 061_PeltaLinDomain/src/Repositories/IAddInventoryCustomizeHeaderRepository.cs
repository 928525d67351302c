/*
 * Adds or updates, and reads back, all RetailVersionGridColumn settings for customized inventory
 * headers.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{

    public interface IAddInventoryCustomizeHeaderRepository
    {
        bool AddOrUpdate(List<RetailVersionGridColumn> list);
        List<RetailVersionGridColumn> GetAll();
    }
}
