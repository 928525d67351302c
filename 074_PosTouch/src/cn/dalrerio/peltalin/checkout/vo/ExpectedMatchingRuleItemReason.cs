/*
 * Reasons for an expected matching rule item; NONE is 0, the default.
 */
namespace cn.dalrerio.peltalin.checkout.vo
{
    public enum ExpectedMatchingRuleItemReason
    {
        NONE,
        COUPON,
        FORCE
    }
}
