/*
 * Request body for finding a customer by uid with a needFullInfo flag; credentials come from the
 * Owner, and ToString returns the ToJson output of the whole request.
 */
using PeltaLin.Infrastructure.Data;
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerByUidRequestModel : BaseApiModel
    {
        public QueryCustomerByUidRequestModel() { }
        public QueryCustomerByUidRequestModel(PeltaLin.Domain.Objects.Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public int needFullInfo { get; set; }

        public long customrUid { get; set; }

        public override string ToString()
        {
            return this.ToJson();
        }
    }
}
