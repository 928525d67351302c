using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A free (waived) payment on an open order.
    /// </summary>
    [Serializable]
    public class V_FreePayment
    {
    }
}
