using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A line a third-party discount (coupon of another platform) covers.
    /// </summary>
    [Serializable]
    public class ThirdDiscountItem
    {
    }
}
