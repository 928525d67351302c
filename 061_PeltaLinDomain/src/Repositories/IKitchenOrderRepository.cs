/*
 * Stores kitchen orders for KDS. It queries them by KDS state or number name, updates the state
 * along with a send time, and deletes orders all at once or by uid.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IKitchenOrderRepository
    {
        /// <summary>
        /// Writes an order together with its payments and product items in one call.
        /// </summary>
        bool AddKitchenOrder(KitchenOrder order, List<KitchenOrderPayment> payments, List<KitchenProductItem> orderItems);

        List<KitchenOrder> GetKitchenOrdersForKDSState(int KDSState);

        bool ModifyKDSState(string numberName, int KDSState, DateTime sendTime);

        KitchenOrder GetKitchenOrdersForKDSNumberName(string numberName);

        List<KitchenProductItem> GetKdsOrderItemByOrderId(Int64 orderUid);

        bool DeleteAll();

        bool DeleteKitchenOrderForUids(IEnumerable<Int64> uids);
    }
}
