using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A discount line the checkout shows for the order.
    /// </summary>
    [Serializable]
    public class DiscountDisplayItem
    {
    }
}
