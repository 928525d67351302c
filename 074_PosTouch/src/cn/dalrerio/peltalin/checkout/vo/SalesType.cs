/*
 * Serializable sale direction; SALE is 0, the default, and REFUND is 1.
 */
using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    [Serializable]
    public enum SalesType
    {
        SALE,
        REFUND
    }
}
