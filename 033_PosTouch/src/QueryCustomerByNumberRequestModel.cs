/*
 * Request body for finding a customer by number with a needFullInfo flag; credentials come from
 * the Owner, and ToString returns the ToJson output so the body can be logged as JSON.
 */
using PeltaLin.Infrastructure.Data;
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerByNumberRequestModel : BaseApiModel
    {
        public QueryCustomerByNumberRequestModel() { }
        public QueryCustomerByNumberRequestModel(PeltaLin.Domain.Objects.Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public int needFullInfo { get; set; }

        public string customerNumber { get; set; }

        public override string ToString()
        {
            return this.ToJson();
        }
    }
}
