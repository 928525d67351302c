/*
 * Declares ticket reads: the sell ticket uid for a given ticket uid, and the items of one ticket.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ITicketRepository
    {
        long GetSellTicketUidByTicketUId(long ticketUId);

        IEnumerable<TicketItem> GetTicketItemByTicketId(long ticketId);
    }
}
