using PeltaLin.Domain.Objects.Tickets;

namespace PeltaLin.Domain.Services
{
    public partial interface ITicketServices
    {
        /// <summary>
        /// Hands a changed sale to the server: the new ticket replaces the old one, with the refunds
        /// the server makes (ChangeOrderPaymentCaculateContext).
        /// </summary>
        bool ChangeTicket(ChangeTicketRequest request, ref string message);
    }
}
