/*
 * Request to reverse-validate a single ticket, identified by its UID, using the owner's copied
 * credentials.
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
            account = vUser.Account;
            password = vUser.Password;
        }

        public long  ticketUid { get; set; }
    }
}
