/*
 * Serializable choice of Money, Price or Discount; Money is 0, the default.
 */
using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    [Serializable]
    public enum CalculateType
    {
        Money,
        Price,
        Discount
    }
}
