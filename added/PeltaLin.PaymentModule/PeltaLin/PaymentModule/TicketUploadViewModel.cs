using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Upload of the selected abnormal ticket (held in no part; written from
    /// AbnormalTicketManagerViewModel and SendTicketBarView): submits the ticket with its payments
    /// through ITicketServices.SubmitAbnormalTicket.
    /// </summary>
    internal class TicketUploadViewModel : TicketOperationViewModel
    {
        protected override bool ExecuteCore(out string message)
        {
            var ticket = TicketViewModel;
            return ObjectsContainer.GetObject<ITicketServices>().SubmitAbnormalTicket(ticket.Ticket, ticket.TicketPayments.ToList(), out message);
        }
    }
}
