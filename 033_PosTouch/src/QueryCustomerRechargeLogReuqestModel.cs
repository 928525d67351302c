/*
 * Request for one customer's recharge log, with queryScope defaulting to 1 and credentials taken
 * from SecurityContext.Account.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerRechargeLogReuqestModel : BaseApiModel
    {
        public int queryScope { get; set; } = 1;
        public QueryCustomerRechargeLogReuqestModel() : base(PeltaLin.Domain.Objects.SecurityContext.Account) { }

        public long customerUid { get; set; }
    }
}
