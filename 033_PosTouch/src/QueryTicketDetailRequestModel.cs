/*
 * Request for one ticket's detail by serial number and optional ticket user id, or by ticket uid,
 * with credentials copied from the Owner.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryTicketDetailRequestModel : BaseApiModel
    {
        public QueryTicketDetailRequestModel()
        {
        }

        public QueryTicketDetailRequestModel(PeltaLin.Domain.Objects.Owner user, int? ticketUserId, string sn)
        {
            account = user.Account;
            password = user.Password;
            this.ticketSn = sn;
            this.ticketUserId = ticketUserId;
        }
        public int? ticketUserId { get; set; }
        /// <summary>
        /// The constructor does not touch ticketUid, so it stays null unless set afterwards.
        /// </summary>
        public long? ticketUid { get; set; }
        public string ticketSn { get; set; }
    }
}
