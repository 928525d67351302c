/*
 * Discount calculation phases; NONE is 0, the default value.
 */
namespace cn.dalrerio.peltalin.checkout.discount
{
    public enum DiscountCalculationPhase
    {
        NONE,
        CONVERT_COUPON_TO_EXPECTED_PROMOTION_RULE,
        NORMAL
    }
}
