/*
 * Produces the TicketPayment records an implementer contributes to a ticket.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface ITicketPaymentBuildable
    {
        IEnumerable<TicketPayment> BuildTicketPayments();
    }
}
