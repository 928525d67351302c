namespace PeltaLin.Domain.Objects.Orders
{
    /// <summary>
    /// Decides which orders coupon confirmation covers.
    /// </summary>
    public enum ChineseFoodCouponConfirmRoute
    {
        /// <summary>
        /// 带上当前待付款订单
        /// </summary>
        IncludeCurrentPendingOrder,

        /// <summary>
        /// 不带当前待付款订单，只取先付订单
        /// </summary>
        PrePayOrdersOnly
    }
}
