/*
 * Paged request for recharge log details in a time range; it starts at page 1 with 12 rows and
 * takes credentials from SecurityContext.Account.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerRechargeLogDetailsReuqestModel : BaseApiModel
    {
        public long currentPage { get; set; } = 1;
        public int pageSize { get; set; } = 12;
        public QueryCustomerRechargeLogDetailsReuqestModel() : base(PeltaLin.Domain.Objects.SecurityContext.Account) { }

        public DateTime stateTime { get; set; }
        public DateTime endTime { get; set; }
    }
}
