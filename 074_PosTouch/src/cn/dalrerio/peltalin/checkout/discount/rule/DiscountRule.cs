/*
 * A discount rule names its model type and calculates from a context into a result.
 */
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount.rule
{
    public interface DiscountRule
    {
        DiscountModelType getDiscountModelType();

        void calculate(DiscountContext context, DiscountResult result);
    }
}
