using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// The rest of 061 ProductCommonAttributeRepository: the single lookup of the interface, which no
    /// built file calls (the cart asks only for the trace-code and packing product uids).
    /// </summary>
    public partial class ProductCommonAttributeRepository
    {
        public ProductCommonAttribute GetProductCommonAttribute(long productUId)
        {
            throw new NotSupportedException();
        }
    }
}
