using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The basket the checkout calculates: its lines.
    /// </summary>
    [Serializable]
    public class Basket
    {
        public List<BasketItem> BasketItems { get; set; } = new List<BasketItem>();
    }
}
