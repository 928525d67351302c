using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A coupon code held by a customer.
    /// </summary>
    [Serializable]
    public class CouponCode
    {
    }
}
