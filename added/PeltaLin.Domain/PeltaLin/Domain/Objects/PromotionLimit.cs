using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A limit a promotion puts on a customer.
    /// </summary>
    [Serializable]
    public class PromotionLimit
    {
    }
}
