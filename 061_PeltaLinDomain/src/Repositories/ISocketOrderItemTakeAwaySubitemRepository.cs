/*
 * Writes take-away subitems of socket order items, either on their own or inside a caller's SQLite
 * unit of work. Reads them back by product order id, optionally narrowed to one product order
 * item.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ISocketOrderItemTakeAwaySubitemRepository
    {
        void AddTakeAwaySubitem(List<SocketOrderItemTakeAwaySubitem> subitems);

        void AddTakeAwaySubitems(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderItemTakeAwaySubitem> subitems);

        IEnumerable<SocketOrderItemTakeAwaySubitem> GetTakeAwaySubitems(long productOrderId, long productOrderItemId);

        IEnumerable<SocketOrderItemTakeAwaySubitem> GetTakeAwaySubitemsByProductOrderId(long productOrderId);
    }
}
