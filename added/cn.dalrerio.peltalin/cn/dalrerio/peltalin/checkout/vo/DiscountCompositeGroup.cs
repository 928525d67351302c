using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A group of discounts the checkout applies together.
    /// </summary>
    [Serializable]
    public class DiscountCompositeGroup
    {
    }
}
