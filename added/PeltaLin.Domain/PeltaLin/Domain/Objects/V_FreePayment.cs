using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A free (waived) payment on an open order.
    /// </summary>
    [Serializable]
    public class V_FreePayment
    {
        /// <summary>Money the customer's points pay of the order.</summary>
        public decimal PointToMoney { get; set; }

        /// <summary>Money refunded to the customer on the order.</summary>
        public decimal RefundMoney { get; set; }
    }
}
