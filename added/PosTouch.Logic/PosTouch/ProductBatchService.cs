using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch
{
    /// <summary>
    /// The product batches (进货批次) of the till's database.
    /// </summary>
    internal static class ProductBatchService
    {
        /// <summary>
        /// The batches of the product whose enabled flag equals the one given (1: in use).
        /// </summary>
        internal static List<ProductBatch> GetProductBatch(long productUId, int enabled)
        {
            var batches = InstanceFactory.Current.GetInstance<IProductBatchRepository>().GetByProductUid(productUId);
            if (batches == null) return new List<ProductBatch>();
            return batches.Where(o => o.enabled == enabled).ToList();
        }
    }
}
