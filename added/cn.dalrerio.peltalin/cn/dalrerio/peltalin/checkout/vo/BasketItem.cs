using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.util;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One line of the basket the checkout calculates: the product, its quantity and sell price,
    /// its add-ons (AdditionalPriceItems), and the discount composites the rules put on it.
    /// Money is worked out from these: original money is SellPrice x Quantity plus the add-ons;
    /// every composite takes its DiscountMoney off (composites on SubjectType.Additional off the
    /// add-ons). Prices are money per unit of Quantity.
    /// </summary>
    [Serializable]
    public class BasketItem
    {
        private readonly List<DiscountComposite> discountComposites = new List<DiscountComposite>();

        private readonly List<AdditionalPriceItem> additionalPriceItems = new List<AdditionalPriceItem>();

        public long ProductUid { get; set; }

        public long BatchUid { get; set; }

        public decimal Quantity { get; set; }

        public decimal SellPrice { get; set; }

        /// <summary>
        /// 1 keeps this line from being merged with equal lines or split.
        /// </summary>
        public int DisableMergeAndSplit { get; set; }

        /// <summary>
        /// True when the cashier restored the line's price: no discount rule applies to it.
        /// </summary>
        public bool ManualRecoveryPrice { get; set; }

        /// <summary>
        /// True when the whole-order discount must leave this line out.
        /// </summary>
        public bool DisableEntireDiscount { get; set; }

        public PropertyBag PropertyBag { get; set; } = new PropertyBag();

        public IList<DiscountComposite> DiscountComposites
        {
            get { return discountComposites; }
        }

        public IList<AdditionalPriceItem> AdditionalPriceItems
        {
            get { return additionalPriceItems; }
        }

        /// <summary>
        /// The composite group of the customer pass product applied to this line, or null.
        /// </summary>
        public DiscountCompositeGroup AppliedCustomerPassProductGroup
        {
            get
            {
                return discountComposites.Select(o => o.DiscountCompositeGroup)
                    .FirstOrDefault(o => o?.DiscountModel?.DiscountModelType == DiscountModelType.CUSTOMER_PASS_PRODUCT_DISCOUNT);
            }
        }

        /// <summary>
        /// Adds an add-on: key (attribute uid), its option group, unit price, whether discounts apply
        /// to it, its quantity over the whole line and whether its price is fixed.
        /// </summary>
        public void addAdditionalPriceItems(string key, long packageUid, decimal price, bool enjoyDiscount, decimal quantity, bool fixedPrice)
        {
            additionalPriceItems.Add(new AdditionalPriceItem
            {
                Key = key,
                PackageUid = packageUid,
                Price = price,
                EnjoyDiscount = enjoyDiscount,
                Quantity = quantity,
                FixedPrice = fixedPrice
            });
        }

        /// <summary>
        /// Puts a discount on the line. A discount on the add-ons is shared out over the add-ons it
        /// may apply to by their money, the last one taking what rounding leaves.
        /// </summary>
        public void addDiscountComposite(DiscountComposite discountComposite)
        {
            discountComposites.Add(discountComposite);
            if (discountComposite.SubjectType != SubjectType.Additional)
            {
                return;
            }
            List<AdditionalPriceItem> items = getAdditionalPriceItems(discountComposite.DiscountMode == DiscountMode.Enjoy_Promotion ? DiscountMode.Enjoy_Promotion : (DiscountMode?)null, null, null)
                .Where(o => o.getMoney() > decimal.Zero).ToList();
            decimal total = items.Sum(o => o.getMoney());
            decimal remain = discountComposite.DiscountMoney ?? 0M;
            for (int i = 0; i < items.Count; i++)
            {
                decimal share = i == items.Count - 1 ? remain : NumberUtil.getMoneyAfterRound((discountComposite.DiscountMoney ?? 0M) * items[i].getMoney() / total);
                items[i].DiscountMoney += share;
                remain -= share;
            }
        }

        /// <summary>
        /// Takes every discount off the line again.
        /// </summary>
        public void clearDiscountComposites()
        {
            discountComposites.Clear();
            foreach (AdditionalPriceItem item in additionalPriceItems)
            {
                item.DiscountMoney = decimal.Zero;
            }
        }

        public bool hasDiscountType(DiscountType discountType)
        {
            return discountComposites.Any(o => o.DiscountType == discountType);
        }

        /// <summary>
        /// The group of the promotion rule that shapes this line (a combo, a package ...): the first
        /// composite group that applies a promotion rule, or null (the whole-order discount applies none).
        /// </summary>
        public DiscountCompositeGroup getMasterDiscountCompositeGroup()
        {
            return discountComposites.Select(o => o.DiscountCompositeGroup)
                .FirstOrDefault(o => o?.DiscountModel?.PromotionRuleConfiguration?.PromotionRule != null);
        }

        /// <summary>
        /// The line's composites, one per composite group and discount type and subject, with their
        /// money and quantities added up.
        /// </summary>
        public List<DiscountComposite> groupDiscountComposites()
        {
            var grouped = new List<DiscountComposite>();
            foreach (var group in discountComposites.GroupBy(o => new { o.DiscountCompositeGroup, o.DiscountType, o.SubjectType }))
            {
                DiscountComposite first = group.First();
                if (group.Count() == 1)
                {
                    grouped.Add(first);
                    continue;
                }
                grouped.Add(new DiscountComposite(null)
                {
                    DiscountMode = first.DiscountMode,
                    CalculateType = first.CalculateType,
                    DiscountType = first.DiscountType,
                    SubjectType = first.SubjectType,
                    Quantity = first.Quantity,
                    Discount = first.Discount,
                    DiscountMoney = group.Sum(o => o.DiscountMoney ?? 0M),
                    DiscountPrice = group.Sum(o => o.DiscountPrice ?? 0M),
                    CredentialPrice = first.CredentialPrice,
                    CredentialMoney = first.CredentialMoney,
                    ThirdDiscount = first.ThirdDiscount,
                    IsOpenIncome = first.IsOpenIncome,
                    CustomerPrivilegeCardItemId = first.CustomerPrivilegeCardItemId
                });
            }
            return grouped;
        }

        private IEnumerable<AdditionalPriceItem> getAdditionalPriceItems(DiscountMode? discountMode, bool? fixedPrice, string key)
        {
            return additionalPriceItems.Where(o =>
                (discountMode == null || o.EnjoyDiscount == (discountMode == DiscountMode.Enjoy_Promotion))
                && (fixedPrice == null || o.FixedPrice == fixedPrice)
                && (key == null || o.Key == key));
        }

        private decimal getUnitPrice(decimal money)
        {
            return Quantity == decimal.Zero ? money : NumberUtil.getPriceAfterRound(money / Quantity);
        }

        public decimal getGoodsOriginalMoney()
        {
            return SellPrice * Quantity;
        }

        public decimal getTotalAdditionalOriginalMoney()
        {
            return additionalPriceItems.Sum(o => o.getOriginalMoney());
        }

        /// <summary>
        /// Money before any discount: the goods and all add-ons.
        /// </summary>
        public decimal getTotalOriginalMoney()
        {
            return getGoodsOriginalMoney() + getTotalAdditionalOriginalMoney();
        }

        public decimal getTotalOriginalPrice()
        {
            return getUnitPrice(getTotalOriginalMoney());
        }

        /// <summary>
        /// Money the add-ons still cost after their discounts; with a mode only the add-ons that do
        /// (Enjoy_Promotion) or do not enjoy discounts, with a key only that add-on.
        /// </summary>
        public decimal getTotalAdditionalMoney(DiscountMode? discountMode = null, bool? fixedPrice = null, string key = null)
        {
            return getAdditionalPriceItems(discountMode, fixedPrice, key).Sum(o => o.getMoney());
        }

        public decimal getTotalAdditionalPrice(DiscountMode? discountMode = null, bool? fixedPrice = null, string key = null)
        {
            return getUnitPrice(getTotalAdditionalMoney(discountMode, fixedPrice, key));
        }

        /// <summary>
        /// Money the line still costs after its discounts. Without a mode: goods and all add-ons.
        /// Enjoy_Promotion: what discounts may still be taken from, i.e. nothing for a line whose
        /// price was restored, else the goods and the add-ons that enjoy discounts.
        /// No_Enjoy_Promotion: what no discount may touch (the restored line, or its other add-ons).
        /// </summary>
        public decimal getTotalMoney(DiscountMode? discountMode = null)
        {
            decimal goodsMoney = getGoodsOriginalMoney() - discountComposites.Where(o => o.SubjectType != SubjectType.Additional).Sum(o => o.DiscountMoney ?? 0M);
            if (discountMode == null)
            {
                return goodsMoney + getTotalAdditionalMoney();
            }
            if (ManualRecoveryPrice)
            {
                return discountMode == DiscountMode.Enjoy_Promotion ? decimal.Zero : goodsMoney + getTotalAdditionalMoney();
            }
            if (discountMode == DiscountMode.Enjoy_Promotion)
            {
                return goodsMoney + getTotalAdditionalMoney(DiscountMode.Enjoy_Promotion);
            }
            return getTotalAdditionalMoney(DiscountMode.No_Enjoy_Promotion);
        }

        public decimal getTotalPrice(DiscountMode? discountMode = null)
        {
            return getUnitPrice(getTotalMoney(discountMode));
        }

        public decimal getSellPriceAfterDiscount()
        {
            return getTotalPrice();
        }

        /// <summary>
        /// Discount money of everything but coupons.
        /// </summary>
        public decimal getNonCouponDiscountMoney()
        {
            return discountComposites.Where(o => o.DiscountType != DiscountType.COUPON && o.DiscountType != DiscountType.PRODUCT_COUPON)
                .Sum(o => o.DiscountMoney ?? 0M);
        }

        /// <summary>
        /// Percentage of the original money the line still costs (100 when it had no money).
        /// </summary>
        public decimal Discount
        {
            get
            {
                decimal original = getTotalOriginalMoney();
                return original == decimal.Zero ? 100M : Math.Round(getTotalMoney() * 100M / original, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Business discounts: every discount but those booked as income (IsOpenIncome, the
        /// financial offset).
        /// </summary>
        public decimal getTotalBusiDiscountMoney()
        {
            return discountComposites.Where(o => !o.IsOpenIncome).Sum(o => o.DiscountMoney ?? 0M);
        }

        public decimal getTotalBusiDiscountPrice()
        {
            return getUnitPrice(getTotalBusiDiscountMoney());
        }

        public decimal getTotalBusiDiscountMoneyOfFinaOffset()
        {
            return discountComposites.Where(o => o.IsOpenIncome).Sum(o => o.DiscountMoney ?? 0M);
        }

        /// <summary>
        /// Money after business discounts only; discounts booked as income still count as paid.
        /// </summary>
        public decimal getTotalBusiMoneyExceptFinaOffset()
        {
            return getTotalOriginalMoney() - getTotalBusiDiscountMoney();
        }

        public decimal getTotalBusiPriceExceptFinaOffset()
        {
            return getUnitPrice(getTotalBusiMoneyExceptFinaOffset());
        }

        /// <summary>
        /// Money left to pay after every discount, the ones booked as income included.
        /// </summary>
        public decimal getTotalBusiMoneyWithoutExceptFinaOffset()
        {
            return getTotalMoney();
        }
    }
}
