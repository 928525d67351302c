using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IAutoSellOffRepository
    {
        /// <summary>
        /// The automatic sell-off records of the given products.
        /// </summary>
        IEnumerable<AutoSellOffItem> GetByProductUids(IEnumerable<long> productUids);
    }
}
