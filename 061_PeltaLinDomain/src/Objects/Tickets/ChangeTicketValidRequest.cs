/*
 * Request carrying only the ticket uid to check for a ticket change.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects.Tickets
{
    public class ChangeTicketValidRequest : BaseApiModel
    {
        public long ticketUid { get; set; }
    }
}
