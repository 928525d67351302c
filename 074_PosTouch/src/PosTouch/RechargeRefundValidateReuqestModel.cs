/*
 * Request that sends one RefundDto, with credentials taken from SecurityContext.Account through
 * the base constructor.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class RechargeRefundValidateReuqestModel : BaseApiModel
    {
        public RechargeRefundValidateReuqestModel()
            : base(SecurityContext.Account)
        {

        }
        public RefundDto refundDto { get; set; }
    }

    /// <summary>
    /// Names the original log by its uid and user id, along with the cashier, the payment method
    /// code, the recharge channel code and the refund's own recharge uid.
    /// </summary>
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
