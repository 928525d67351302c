using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The use of a member's coupon code, as the member coupon history (054 CustomerCouponHistoryViewModel)
    /// reads it: when and on which ticket, by which account it was used, and the code's state.
    /// </summary>
    public partial class CustomerPromotionCouponCodeVO
    {
        /// <summary>核销时间；未使用时为空</summary>
        public DateTime? usedDateTime { get; set; }

        /// <summary>核销单据号</summary>
        public string usedByTicketSn { get; set; }

        /// <summary>核销门店（账号）</summary>
        public long? usedByUserId { get; set; }

        /// <summary>券状态</summary>
        public CouponState state { get; set; }
    }

    /// <summary>
    /// The state of a coupon code, in the numbers of the coupon code states (CouponCodeInfo.couponCodeState):
    /// 0 unused, 1 in use (frozen), 2 used, -1 void, -2 returned.
    /// </summary>
    public enum CouponState
    {
        Unused = 0,
        InUse = 1,
        Used = 2,
        Void = -1,
        Returned = -2,
    }
}
