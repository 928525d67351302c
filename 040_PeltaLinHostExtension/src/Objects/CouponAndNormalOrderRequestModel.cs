/*
 * Request models for coupon-backed and plain pending orders. Coupon orders extend the add-order
 * model with third-party and promotion coupon lists, and a combined request groups both kinds
 * against one original table status.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ThirdCouponPendingOrderRequestModel : AddPendingOrderRequestModel
    {
        public List<OrderThirdCouponInfo> ThirdCoupons { get; set; }

        public List<PendingOrderCouponCost> PromotionCoupons { get; set; }
    }
    public class CouponAndNormalOrderRequestModel
    {
        public TableStatus OriginalTableStatus { get; set; }

        /// <summary>
        /// Both lists start empty, so a request that sets only one kind can still be iterated
        /// safely on the other.
        /// </summary>
        public List<ThirdCouponPendingOrderRequestModel> CouponOrders { get; set; } = new List<ThirdCouponPendingOrderRequestModel>();
        public List<AddPendingOrderRequestModel> NormalOrders { get; set; } = new List<AddPendingOrderRequestModel>();
    }
    public class CancelLorroDorRequestModel
    {
        public string MarkNo { get; set; }
    }
}
