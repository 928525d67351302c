/*
 * Partial interface for automatic sell-off items: bulk add, delete by product uids, and list all.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IAutoSellOffRepository
    {
        bool Add(IEnumerable<AutoSellOffItem> items);

        bool Delete(IEnumerable<long> productUids);

        IEnumerable<AutoSellOffItem> GetAll();
    }
}
