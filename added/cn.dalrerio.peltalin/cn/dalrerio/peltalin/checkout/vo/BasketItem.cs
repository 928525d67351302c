using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One line of the basket the checkout calculates.
    /// </summary>
    [Serializable]
    public class BasketItem
    {
        public decimal Quantity { get; set; }
    }
}
