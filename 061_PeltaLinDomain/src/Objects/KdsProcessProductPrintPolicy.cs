/*
 * Reports whether any positive product uid in the list is in the associated set, and stops at the
 * first match. A null list or null set gives false, and uids of zero or below never match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class KdsProcessProductPrintPolicy
    {
        public static bool HasAssociatedProduct(IEnumerable<long> productUids, ISet<long> associatedProductUids)
        {
            if (productUids == null || associatedProductUids == null) return false;

            foreach (var productUid in productUids)
            {
                if (productUid > 0 && associatedProductUids.Contains(productUid))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
