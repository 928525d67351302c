using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A promotion the checkout matched to the basket.
    /// </summary>
    [Serializable]
    public class PromotionMatch
    {
    }
}
