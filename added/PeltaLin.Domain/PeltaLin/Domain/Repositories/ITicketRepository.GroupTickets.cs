using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface ITicketRepository
    {
        /// <summary>
        /// The tickets of one ticket group that are not reversed, whether complete or not (the held-order
        /// manager matches a paid table's ticket before it is complete).
        /// </summary>
        IEnumerable<Ticket> GetTicketsByTicketGroupUidWithoutCheckCompleteState(long ticketGroupUid);
    }
}
