/*
 * Stores socket order payment info, either one record or a batch inside a caller's SQLite unit of
 * work. Lists it by product order id or ticket uid, and deletes it by product order id.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ISocketOrderPayinfosRepository
    {
        bool AddSocketOrderPayinfos(SocketOrderPayinfos model);

        void AddSocketOrderPayinfos(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderPayinfos> socketOrderPayinfos, long productOrderId);

        List<SocketOrderPayinfos> GetSocketOrderPayinfosList(long productOrderId);

        List<SocketOrderPayinfos> GetSocketOrderPayinfosListByTicketUId(long ticketUid);

        bool DelSocketOrderPayinfos(long productOrderId);
    }
}
