using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The result of combining payments and coupons.
    /// </summary>
    [Serializable]
    public class CombineResult
    {
    }
}
