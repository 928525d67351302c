using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IPendingOrderRepository
    {
        /// <summary>
        /// The tables whose open held orders hold the product (one hit per order, its quantity summed), optionally
        /// of one area only, oldest table first (the dish search of the table screens).
        /// </summary>
        IEnumerable<PendingOrderProductTableSearchResult> GetProductTableSearchResults(long productUid, long? areaUid);
    }
}
