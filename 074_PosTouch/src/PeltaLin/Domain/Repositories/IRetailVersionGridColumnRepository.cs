/*
 * Declares saving a list of retail grid column settings as add-or-update, and reading them all
 * back.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IRetailVersionGridColumnRepository
    {
        bool AddOrUpdate(List<RetailVersionGridColumn> list);
        List<RetailVersionGridColumn> GetAll();
    }
}
