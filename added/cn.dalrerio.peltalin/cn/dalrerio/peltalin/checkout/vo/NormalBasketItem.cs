using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.util;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A basket line made from a cart line of a product: what the product is (for rules that
    /// select products), the prices asked for it (customer, manual), its tax and reward points.
    /// </summary>
    [Serializable]
    public class NormalBasketItem : BasketItem
    {
        public string Barcode { get; set; }

        public long CategoryUid { get; set; }

        public string Name { get; set; }

        public List<long> ProductTagUids { get; set; }

        public long ProductBrandUid { get; set; }

        /// <summary>
        /// True when the line must not be matched to combos automatically.
        /// </summary>
        public bool NotAutoMatchCombo { get; set; }

        public List<ProductBatchCostVo> ProductBatchCosts { get; set; }

        public bool FixPrice { get; set; }

        public bool IsGift { get; set; }

        public int IsPoint { get; set; }

        public bool ManualGift { get; set; }

        public decimal? CustomerDiscount { get; set; }

        public decimal? CustomerPrice { get; set; }

        public decimal? ManualDiscount { get; set; }

        public decimal? ManualPrice { get; set; }

        public decimal? ManualAmount { get; set; }

        public decimal? RewardPoint { get; set; }

        public decimal? RewardPointType { get; set; }

        public int? PaidState { get; set; }

        public decimal PaidAmount { get; set; }

        /// <summary>
        /// Tax rate in percent.
        /// </summary>
        public decimal? TaxFeeRate { get; set; }

        /// <summary>
        /// True when SellPrice already holds the tax.
        /// </summary>
        public bool SellPriceContainsTaxFee { get; set; }

        /// <summary>
        /// Tax of the line's money after discounts at TaxFeeRate: the tax inside the money when the
        /// price holds it, else the tax on top of it; rounded like money.
        /// </summary>
        public decimal getTotalTaxMoney()
        {
            decimal rate = TaxFeeRate ?? 0M;
            if (rate == decimal.Zero)
            {
                return decimal.Zero;
            }
            decimal money = getTotalMoney();
            return SellPriceContainsTaxFee
                ? NumberUtil.getMoneyAfterRound(money - money / (1M + rate / 100M))
                : NumberUtil.getMoneyAfterRound(money * rate / 100M);
        }

        public decimal getTotalTaxPrice()
        {
            return Quantity == decimal.Zero ? decimal.Zero : NumberUtil.getPriceAfterRound(getTotalTaxMoney() / Quantity);
        }

        /// <summary>
        /// Add-on price per unit, with tax added when the price does not hold it.
        /// </summary>
        public decimal getTotalAdditionalPriceWithTax()
        {
            decimal price = getTotalAdditionalPrice();
            decimal rate = TaxFeeRate ?? 0M;
            return SellPriceContainsTaxFee || rate == decimal.Zero ? price : NumberUtil.getPriceAfterRound(price * (1M + rate / 100M));
        }
    }
}
