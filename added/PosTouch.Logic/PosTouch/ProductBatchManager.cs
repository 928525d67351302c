using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// Which batches a cart line takes its quantity from (ProductBatchCost.cost is the quantity
    /// taken from the batch).
    /// </summary>
    internal static class ProductBatchManager
    {
        /// <summary>
        /// The default batches for a quantity of the product: the enabled batches, oldest first
        /// (expiry, then production, then entry date), each giving what it still holds after the
        /// quantities the ticket's lines already take from it. Products without batch tracking,
        /// and batches run dry, give nothing; a quantity beyond all batches is not assigned.
        /// </summary>
        internal static List<ProductBatchCost> GetDefaultProductBatch(long productUId, decimal quantity, V_Ticket ticket)
        {
            var result = new List<ProductBatchCost>();
            if (quantity <= decimal.Zero) return result;
            if (!ProductSettingManager.GetIsEnableBatch(productUId)) return result;

            var taken = new Dictionary<long, decimal>();
            if (ticket?.Items != null)
            {
                foreach (var cost in ticket.Items.Where(o => o.ProductUId == productUId && o.batchCosts != null).SelectMany(o => o.batchCosts))
                {
                    taken[cost.batchUid] = (taken.ContainsKey(cost.batchUid) ? taken[cost.batchUid] : decimal.Zero) + cost.cost;
                }
            }

            var batches = ProductBatchService.GetProductBatch(productUId, 1)
                .OrderBy(o => o.expiryDate ?? System.DateTime.MaxValue)
                .ThenBy(o => o.productionDate ?? System.DateTime.MaxValue)
                .ThenBy(o => o.datetime);
            decimal rest = quantity;
            foreach (var batch in batches)
            {
                var available = (batch.currentStock ?? decimal.Zero) - (taken.ContainsKey(batch.uid) ? taken[batch.uid] : decimal.Zero);
                if (available <= decimal.Zero) continue;
                var cost = available >= rest ? rest : available;
                result.Add(new ProductBatchCost { productUid = productUId, batchUid = batch.uid, batchNo = batch.batchNO, cost = cost });
                rest -= cost;
                if (rest <= decimal.Zero) break;
            }
            return result;
        }

        /// <summary>
        /// The line's batch costs after a quantity is taken off: taken from the last batch back,
        /// batches left empty are dropped.
        /// </summary>
        internal static List<ProductBatchCost> DelProductBatch(V_TicketItem shoppingcartItem, decimal quantity)
        {
            var costs = shoppingcartItem.batchCosts;
            if (costs == null || !costs.Any()) return costs;

            decimal rest = quantity;
            for (int i = costs.Count - 1; i >= 0 && rest > decimal.Zero; i--)
            {
                var cost = costs[i];
                if (cost.cost > rest)
                {
                    cost.cost -= rest;
                    rest = decimal.Zero;
                }
                else
                {
                    rest -= cost.cost;
                    costs.RemoveAt(i);
                }
            }
            return costs;
        }
    }
}
