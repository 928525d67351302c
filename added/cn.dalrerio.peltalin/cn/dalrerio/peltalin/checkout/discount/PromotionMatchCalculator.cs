using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Lists the promotions a basket meets or nearly meets ("consumption reached"). Only
    /// promotion rules can be met this way; the engine holds none (the whole-order discount is
    /// asked for, not met), so the list is empty.
    /// </summary>
    public class PromotionMatchCalculator
    {
        public static readonly PromotionMatchCalculator Instance = new PromotionMatchCalculator();

        public List<PromotionMatch> calculate(DiscountContext context, DiscountResult result)
        {
            return new List<PromotionMatch>();
        }
    }
}
