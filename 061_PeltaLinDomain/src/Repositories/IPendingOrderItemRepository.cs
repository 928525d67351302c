/*
 * Declares read-only queries for pending-order items: stock held by one product or by a set of
 * product UIds, a variant that adds serve-of-food quantities, and refund items for a set of
 * pending-order UIds.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPendingOrderItemRepository
    {
        ProductStockOccupy GetProductStockOccupy(long productUid);

        IEnumerable<ProductStockOccupy> GetProductStockOccupys(IEnumerable<long> productUids);
        IEnumerable<ProductStockOccupyWithServeOfFoodQuantity> GetProductStockOccupysWithServeOfFoodQuantity(IEnumerable<long> productUids);

        IEnumerable<PendingOrderRefundItem> GetPendingOrderRefundItemsByPendingOrderUids(IEnumerable<long> pendingOrderUids);
    }
}
