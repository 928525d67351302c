using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IProductRepository
    {
        /// <summary>
        /// The given uids that are products of the shop (not deleted), each mapped to true.
        /// </summary>
        Dictionary<long, bool> IsProductByUids(IEnumerable<long> productUids);
    }
}
