/*
 * Request naming a ticket, a cancel uid and the set of coupon codes to revoke.
 */
using System.Collections.Generic;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects.Tickets
{
    public class ChangeTicketRevokeCouponRequest : BaseApiModel
    {
        public long ticketUid { get; set; }
        public long cancelUid { get; set; }
        public List<string> codeSet { get; set; }
    }
}
