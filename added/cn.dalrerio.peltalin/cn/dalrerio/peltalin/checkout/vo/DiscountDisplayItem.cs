using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A discount line the checkout shows for the order: its name and money, what kind of discount
    /// it is (DiscountModelType, and DisplayType: the DiscountType number the screens group lines by,
    /// e.g. DiscountType.OrderDiscount for the cashier's whole-order discount), whether the cashier
    /// may switch it off (Operable), and for coupon/point/card lines the code, points or card.
    /// </summary>
    [Serializable]
    public class DiscountDisplayItem
    {
        /// <summary>
        /// The name shown for the discount and the money it takes off.
        /// </summary>
        public string DisplayName { get; set; }

        public decimal DiscountMoney { get; set; }

        /// <summary>
        /// The kind of discount (and its rule, if any) the line shows.
        /// </summary>
        public DiscountModelType DiscountModelType { get; set; }

        public long? PromotionRuleUid { get; set; }

        public int DisplayType { get; set; }

        /// <summary>
        /// How many times the line's discount was used (a coupon used twice counts 2).
        /// </summary>
        public int UsedTimes { get; set; }

        public bool Operable { get; set; }

        /// <summary>
        /// Points the customer exchanges for this discount (0 for other lines).
        /// </summary>
        public decimal UsePoint { get; set; }

        /// <summary>
        /// Code of the coupon the line comes from; null for other lines.
        /// </summary>
        public string CouponCode { get; set; }

        public bool IsCoupon
        {
            get { return !string.IsNullOrEmpty(CouponCode); }
        }

        public long? CustomerPrivilegeCardItemId { get; set; }

        public bool IsPrivilegeCard
        {
            get { return CustomerPrivilegeCardItemId != null; }
        }

        public bool IsPassCard
        {
            get { return DiscountModelType == DiscountModelType.CUSTOMER_PASS_PRODUCT_DISCOUNT; }
        }

        /// <summary>
        /// Uid of the shopping card the line comes from; null for other lines.
        /// </summary>
        public long? ShoppingCardUid { get; set; }

        public bool IsShoppingCard
        {
            get { return ShoppingCardUid != null; }
        }

        public bool IsPointExchangeMoney()
        {
            return UsePoint > decimal.Zero;
        }

        /// <summary>
        /// The cashier's whole-order discount rate (EntireDiscount).
        /// </summary>
        public bool IsManualOrderDiscount()
        {
            return DisplayType == (int)DiscountType.OrderDiscount;
        }

        /// <summary>
        /// Set on the line of the whole-order price the cashier asked for (EntirePrice).
        /// </summary>
        public bool ManualOrderAmount { get; set; }

        /// <summary>
        /// Set on the line of the whole-order amount the cashier took off (EntireDeductAmount).
        /// </summary>
        public bool ManualOrderReductionAmount { get; set; }

        /// <summary>
        /// Set on the discount of an order the cashier made free by hand (FreeAll).
        /// </summary>
        public bool ManualOrderFree { get; set; }

        /// <summary>
        /// Set on the wipe-zero (rounding) line.
        /// </summary>
        public bool WipeZero { get; set; }

        public bool IsManualOrderAmount()
        {
            return ManualOrderAmount;
        }

        public bool IsManualOrderReductionAmount()
        {
            return ManualOrderReductionAmount;
        }

        public bool IsManualOrderFree()
        {
            return ManualOrderFree;
        }

        public bool IsWipeZero()
        {
            return WipeZero;
        }
    }
}
