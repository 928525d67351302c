/*
 * Request for sale counts of the listed product uids between startTime and endTime, with
 * credentials copied from the Owner.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryProductSaleCountRequestModel : BaseApiModel
    {
        public QueryProductSaleCountRequestModel() { }
        public QueryProductSaleCountRequestModel(PeltaLin.Domain.Objects.Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public IList<long> productUids { get; set; }
    }
}
