/*
 * Stores guider records for socket order items, adding or updating one record or a whole batch,
 * and reads one back by socket order item id.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ISocketOrderItemGuiderRepository
    {
        bool AddOrUpdateSocketOrderItemGuider(SocketOrderItemGuider model);
        SocketOrderItemGuider GetSocketOrderItemGuiderBySocketOrderItemId(long socketOrderItemId);
        bool AddOrUpdateSocketOrderItemGuider(IEnumerable<SocketOrderItemGuider> SocketOrderItemGuiderList);
    }
}
