/*
 * Declares add-or-update and lookup of guider records attached to socket order items, keyed by
 * socket order item id.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ISocketOrderItemGuiderRepository
    {
        bool AddOrUpdateSocketOrderItemGuider(SocketOrderItemGuider model);
        SocketOrderItemGuider GetSocketOrderItemGuiderBySocketOrderItemId(long socketOrderItemId);

        /// <summary>
        /// Overload of the single-record add-or-update that takes a whole sequence of guider
        /// records.
        /// </summary>
        bool AddOrUpdateSocketOrderItemGuider(IEnumerable<SocketOrderItemGuider> SocketOrderItemGuiderList);
    }
}
