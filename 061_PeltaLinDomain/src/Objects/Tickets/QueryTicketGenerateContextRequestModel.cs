/*
 * Request carrying only the uid of the ticket whose generation context is queried.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects.Tickets
{
    public class QueryTicketGenerateContextRequestModel : BaseApiModel
    {
        public long ticketUid { get; set; }
    }
}
