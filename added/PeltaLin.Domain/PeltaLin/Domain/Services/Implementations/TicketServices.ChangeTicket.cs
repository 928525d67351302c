using PeltaLin.Domain.Objects.Tickets;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class TicketServices
    {
        /// <summary>
        /// No part names the server's path for a changed sale (as for ChangeTicketValid): the change is
        /// refused with a message, and the caller marks the new ticket for follow-up.
        /// </summary>
        public bool ChangeTicket(ChangeTicketRequest request, ref string message)
        {
            message = "改单服务不可用";
            return false;
        }
    }
}
