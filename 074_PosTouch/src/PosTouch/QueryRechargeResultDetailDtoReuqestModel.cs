/*
 * Request for a single recharge result's detail, keyed by rechargeUid together with
 * rechargeUserId.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryRechargeResultDetailDtoReuqestModel : BaseApiModel
    {
        /// <summary>
        /// Credentials come from SecurityContext.Account through the base constructor.
        /// </summary>
        public QueryRechargeResultDetailDtoReuqestModel()
            : base(SecurityContext.Account)
        {

        }

        public long rechargeUid { get; set;}
        public int rechargeUserId { get; set;}
    }
}
