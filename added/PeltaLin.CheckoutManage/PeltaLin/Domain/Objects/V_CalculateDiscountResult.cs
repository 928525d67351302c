namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The order-level figures of the last checkout calculation of the sale in hand (rounding,
    /// fees, reward points, points applied, the coupon earned), as CheckoutResponseModel gives
    /// them; the till keeps the current one (SetResult) for the screens and the pending order.
    /// </summary>
    public class V_CalculateDiscountResult
    {
        /// <summary>
        /// The figures of the sale in hand; empty figures after Clear.
        /// </summary>
        public static V_CalculateDiscountResult Current { get; private set; } = new V_CalculateDiscountResult();

        public static void SetResult(V_CalculateDiscountResult result)
        {
            Current = result ?? new V_CalculateDiscountResult();
        }

        public static void Clear()
        {
            Current = new V_CalculateDiscountResult();
        }

        public decimal? Rounding { get; set; }

        public decimal ServiceFee { get; set; }

        public decimal TaxFee { get; set; }

        public decimal? CustomerRewardPoint { get; set; }

        /// <summary>
        /// The coupon the order earns, or null.
        /// </summary>
        public PromotionCoupon Coupon { get; set; }

        public decimal? AppliedCustomerPoint { get; set; }

        public decimal? AppliedCustomerMoneyFromPoint { get; set; }

        /// <summary>
        /// Shipping fee before its discount.
        /// </summary>
        public decimal? ShippingFeeOrign { get; set; }

        /// <summary>
        /// Order amount the cashier fixed, if any.
        /// </summary>
        public decimal? FixedTotalAmount { get; set; }

        /// <summary>
        /// True while the sale settles several hang orders together.
        /// </summary>
        public bool IsWithSingleByHangOrders { get; set; }
    }
}
