/*
 * Serializable discount mode; Enjoy_Promotion is 0, the default value.
 */
using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    [Serializable]
    public enum DiscountMode
    {
        Enjoy_Promotion,
        No_Enjoy_Promotion
    }
}
