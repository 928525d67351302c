/*
 * Request that validates refunding a recharge. It names the original log by uid and user id and
 * gives cashier, pay method code, channel code and the refund recharge uid. Credentials come from
 * SecurityContext.Account.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class RechargeRefundValidateReuqestModel : BaseApiModel
    {
        public RechargeRefundValidateReuqestModel() : base(PeltaLin.Domain.Objects.SecurityContext.Account) { }

        public RefundDto refundDto { get; set; }
    }

    [Serializable]
    class RefundDto
    {
        public long cashierUid { get; set; }

        public long originalLogUid { get; set; }

        public int originalLogUserId { get; set; }

        public int payMethodCode { get; set; }

        public int rechargeChannelCode { get; set; }

        public long refundRechargeUid { get; set; }
    }
}
