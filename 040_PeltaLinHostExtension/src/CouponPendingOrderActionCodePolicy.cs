/*
 * Maps the coupon routing of a pending order to the action code the request should carry. The
 * plain-items route becomes add or modify depending on whether an order already exists. A single
 * coupon batch becomes the third-party coupon code, and combined or multiple batches become the
 * mixed code. Any other route yields null.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 券，次卡挂单 ActionCode 的选择
    /// </summary>
    public static class CouponPendingOrderActionCodePolicy
    {
        public static int? Select(CouponPendingOrderRoute route, bool hasPendingOrder)
        {
            switch (route)
            {
                case CouponPendingOrderRoute.NormalOnly:
                    return hasPendingOrder ? ActionCodes.ModifyPendingOrder
                        : ActionCodes.AddPendingOrder;
                case CouponPendingOrderRoute.SingleCouponBatchOnly:
                    return ActionCodes.AddPendingOrderByThirdCoupon;
                case CouponPendingOrderRoute.CombinedOrMultipleCouponBatches:
                    return ActionCodes.AddOrderByCouponAndNormal; //券&非券商品组合挂单
                default:
                    // Null marks an unrecognised route, so callers must check for it before using
                    // the value as a code.
                    return null;
            }
        }
    }
}
