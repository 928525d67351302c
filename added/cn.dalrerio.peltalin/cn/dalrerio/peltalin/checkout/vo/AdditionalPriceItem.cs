using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// An add-on priced on top of a basket line (a product attribute such as an extra topping):
    /// its unit Price, the Quantity over the whole line, whether discounts apply to it and whether
    /// its price is fixed. DiscountMoney is its share of the line's discounts on add-ons.
    /// </summary>
    [Serializable]
    public class AdditionalPriceItem
    {
        public string Key { get; set; }

        public long PackageUid { get; set; }

        public decimal Price { get; set; }

        public bool EnjoyDiscount { get; set; }

        public decimal Quantity { get; set; }

        public bool FixedPrice { get; set; }

        public decimal DiscountMoney { get; set; }

        public decimal getOriginalMoney()
        {
            return Price * Quantity;
        }

        public decimal getMoney()
        {
            return getOriginalMoney() - DiscountMoney;
        }

        /// <summary>
        /// Unit price after its share of discounts; the unit price when it has no quantity.
        /// </summary>
        public decimal? getOneDiscountedPrice()
        {
            if (Quantity == decimal.Zero)
            {
                return Price;
            }
            return util.NumberUtil.getPriceAfterRound(getMoney() / Quantity);
        }
    }
}
