using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The result of combining coupons for a payment.
    /// </summary>
    [Serializable]
    public class CombineCouponResult
    {
    }
}
