using System;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// The result of applying a discount rule.
    /// </summary>
    [Serializable]
    public class DiscountResult
    {
    }
}
