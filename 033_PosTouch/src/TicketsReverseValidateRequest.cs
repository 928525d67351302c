/*
 * Request body for reverse validation of a ticket. It has no parameterless constructor, so an
 * owner is required to build it.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class TicketsReverseValidateRequest : BaseApiModel
    {
        public TicketsReverseValidateRequest(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }
        public long ticketUid { get; set; }
    }
}
