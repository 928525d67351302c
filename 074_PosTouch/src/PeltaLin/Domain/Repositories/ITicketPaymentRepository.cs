/*
 * Declares per-ticket reads by ticket uid: general payments, shopping card costs and prepaid card
 * costs, each returned as its own sequence.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ITicketPaymentRepository
    {
        IEnumerable<TicketPayment> GetTicketPaymentsByTicketUId(long ticketUId);

        IEnumerable<ShoppingCardCost> GetShoppingCardCostByTicketUId(long ticketUId);

        IEnumerable<PrepaidCardCost> GetPrepaidCardCostByTicketUId(long ticketUId);
    }

}
