/*
 * Submits orders to a host extension, by pending uids or built from a ticket, customer and
 * payments.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Payments.HostExtension
{
    public interface IHostExtensionService
    {
        bool SubmitOrders(List<long> pendingOrderUids);

        bool BuildAndSubmitOrders(V_Ticket ticket, Customer customer, IEnumerable<TicketPayment> ticketPayments);
    }
}
