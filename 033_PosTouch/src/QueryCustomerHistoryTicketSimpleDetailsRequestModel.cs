/*
 * Request body for one customer's ticket history between startTime and endTime. It can be narrowed
 * by table card number, ticket serial number, a flag for all store consumption and a list of user
 * ids, and it pages through postBackParameter. Credentials are copied from the Owner.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketSimpleDetailsRequestModel : BaseApiModel
    {
        public QueryCustomerHistoryTicketSimpleDetailsRequestModel() { }
        public QueryCustomerHistoryTicketSimpleDetailsRequestModel(PeltaLin.Domain.Objects.Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        public long customerUid { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public int queryAllStoreConsume { get; set; }
        public string tableCardNo { get; set; }
        public PostBackParameter postBackParameter { get; set; }
        public string ticketSn { get; set; }
        public List<int> specifyUserIds { get; set; }
    }
}
