using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Works out the points the customer earns with the order, from the pay methods in the
    /// context. No point rule is held in any part, so the points are those the calculation gave.
    /// </summary>
    public class CustomerPointCalculator
    {
        private readonly DiscountContext context;

        private readonly DiscountResult result;

        public CustomerPointCalculator(DiscountContext context, DiscountResult result)
        {
            this.context = context;
            this.result = result;
        }

        public decimal calculatePoint()
        {
            return result.CustomerRewardPoint;
        }
    }
}
