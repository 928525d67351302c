using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A discount line the checkout shows for the order.
    /// </summary>
    [Serializable]
    public class DiscountDisplayItem
    {
        /// <summary>
        /// True for the discount of an order the cashier made free by hand.
        /// </summary>
        public bool IsManualOrderFree { get; set; }

        /// <summary>
        /// The name shown for the discount and the money it takes off.
        /// </summary>
        public string DisplayName { get; set; }

        public decimal DiscountMoney { get; set; }
    }
}
