using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A free (waived) payment on an open order.
    /// </summary>
    [Serializable]
    public class V_FreePayment
    {
        public V_FreePayment()
        {
        }

        /// <summary>The points a web order used and the money they pay of it (the web-order window's held sale).</summary>
        public V_FreePayment(decimal usedPoint, decimal pointToMoney)
        {
            UsedPoint = usedPoint;
            PointToMoney = pointToMoney;
        }

        /// <summary>The customer's points used on the order.</summary>
        public decimal UsedPoint { get; set; }

        /// <summary>Money the customer's points pay of the order.</summary>
        public decimal PointToMoney { get; set; }

        /// <summary>Money refunded to the customer on the order.</summary>
        public decimal RefundMoney { get; set; }
    }
}
