/*
 * Wraps the ticket service's submit call and turns its true or false answer into
 * TicketResultStatus.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;

    /// <summary>
    /// Submits the paid store-order tickets (written from StoreOrderPaymentCaculateContext.SubmitTicket_new):
    /// the ticket service uploads them (ITicketServices.SubmitTicket_new).
    /// </summary>
    public class StoreOrderManager
    {
        public TicketResultStatus SubmitOrder(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint)
        {
            msg = string.Empty;
            // A null or empty list fails at once with a message and never reaches the service.
            if (tickets == null || tickets.Count == 0)
            {
                msg = "没有可提交的订单！";
                return TicketResultStatus.Fail;
            }
            var ticketServices = ObjectsContainer.GetObject<ITicketServices>(false);
            // isUsingCustomerPoint is passed through unchanged, and msg is whatever the service
            // sets.
            return ticketServices.SubmitTicket_new(tickets, out msg, isUsingCustomerPoint)
                ? TicketResultStatus.Success
                : TicketResultStatus.Fail;
        }
    }
}
