using System;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Thrown out of a calculation whose context was stopped (DiscountController.StopBySessionId).
    /// </summary>
    [Serializable]
    public class StopCalculateException : Exception
    {
        public StopCalculateException(long sessionId)
            : base("Discount calculation " + sessionId + " was stopped.")
        {
        }
    }
}
