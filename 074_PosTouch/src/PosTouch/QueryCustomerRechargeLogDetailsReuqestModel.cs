/*
 * Paged request for recharge log details between stateTime and endTime.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerRechargeLogDetailsReuqestModel : BaseApiModel
    {
        /// <summary>
        /// Hands SecurityContext.Account to the BaseApiModel constructor, so no Owner is passed in.
        /// </summary>
        public QueryCustomerRechargeLogDetailsReuqestModel()
            : base(SecurityContext.Account)
        {

        }

        /// <summary>
        /// Property initializers default the request to page 1 with 12 rows unless the caller
        /// overrides them.
        /// </summary>
        public long currentPage { get; set;} = 1;
        public int pageSize { get; set; } = 12;
        public DateTime stateTime { get; set; }
        public DateTime endTime { get; set; } 

    }
}
