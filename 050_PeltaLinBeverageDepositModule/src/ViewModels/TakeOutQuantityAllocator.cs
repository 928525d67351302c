/*
 * Matches each taken-out item to a requested quantity for the same product uid, using up requests
 * in the order given, and yields one quantity per item, with zero for items that have no request
 * left.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.BeverageDepositModule.Models;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    internal static class TakeOutQuantityAllocator
    {
        internal static IEnumerable<decimal> Allocate(
            IEnumerable<long> itemProductUids,
            IEnumerable<TakeOutProduct> requestedProducts)
        {
            Dictionary<long, Queue<decimal>> quantitiesByProduct =
                new Dictionary<long, Queue<decimal>>();

            foreach (TakeOutProduct product in requestedProducts ?? Enumerable.Empty<TakeOutProduct>())
            {
                // Null requests and quantities of zero or below are dropped, so they never use up
                // an item.
                if (product == null || product.quantity <= decimal.Zero)
                    continue;

                Queue<decimal> quantities;
                if (!quantitiesByProduct.TryGetValue(product.productUid, out quantities))
                {
                    quantities = new Queue<decimal>();
                    quantitiesByProduct[product.productUid] = quantities;
                }

                quantities.Enqueue(product.quantity);
            }

            // Runs lazily on enumeration. For example, requests A=2, A=3, B=1 with items A, B, A,
            // A, C yield 2, 1, 3, 0, 0.
            foreach (long productUid in itemProductUids ?? Enumerable.Empty<long>())
            {
                Queue<decimal> quantities;
                if (quantitiesByProduct.TryGetValue(productUid, out quantities) && quantities.Count > 0)
                    yield return quantities.Dequeue();
                else
                    yield return decimal.Zero;
            }
        }
    }
}
