/*
 * Declares a single-method contract for anything that can produce a sequence of TicketPayment
 * objects.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services {
    public interface ITicketPaymentBuildable {
        IEnumerable<TicketPayment> BuildTicketPayments();
    }

}
