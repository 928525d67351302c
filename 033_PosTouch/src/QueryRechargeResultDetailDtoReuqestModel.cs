/*
 * Request for one recharge result by recharge uid and recharge user id, with credentials taken
 * from SecurityContext.Account.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryRechargeResultDetailDtoReuqestModel : BaseApiModel
    {
        public QueryRechargeResultDetailDtoReuqestModel() : base(PeltaLin.Domain.Objects.SecurityContext.Account) { }
        public long rechargeUid { get; set; }
        public int rechargeUserId { get; set; }
    }
}
