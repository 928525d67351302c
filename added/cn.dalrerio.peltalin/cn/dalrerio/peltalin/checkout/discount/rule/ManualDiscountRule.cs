using System;

using cn.dalrerio.peltalin.checkout.vo;
using cn.dalrerio.peltalin.checkout.util;

namespace cn.dalrerio.peltalin.checkout.discount.rule
{
    /// <summary>
    /// 单品折扣: what the cashier set on a line (the cart's price editor and gift button) changes the
    /// money of that line. The editor keeps one kind per line: a gift (ManualGift) pays nothing; a
    /// line amount (ManualAmount) is what the whole line costs, the add-ons that take no discount
    /// included; a price (ManualPrice) replaces the unit price of the goods, the add-ons keep their
    /// money; a rate (ManualDiscount, percent still paid, 100 = none) applies to the goods and the
    /// add-ons that take discounts. A gift comes first (the gift button leaves ManualAmount as it
    /// was), then amount, price and rate. A rate of 0 is no rate: a cart line holds 0 until one is
    /// set (a stored 0 is not carried over, and a gift product at 0 counts as "not discounted by
    /// hand"), and the editor turns a price of 0 into a gift. Lines whose price was restored are
    /// left out.
    /// </summary>
    public class ManualDiscountRule : DiscountRule
    {
        private const decimal FULLDISCOUNT = 100M;

        public DiscountModelType getDiscountModelType() {
            return DiscountModelType.MANUAL_DISCOUNT;
        }

        public void calculate(DiscountContext context, DiscountResult result) {
            DiscountModel discountModel = new DiscountModel(getDiscountModelType());
            DiscountCompositeGroup discountCompositeGroup = null;
            foreach (BasketItem availableBasketItem in result.basketItemsEnjoyExceptDiscountModel(discountModel)) {
                NormalBasketItem basketItem = availableBasketItem as NormalBasketItem;
                if (basketItem == null) {
                    continue;
                }
                decimal unitMoney = basketItem.getTotalMoney(DiscountMode.Enjoy_Promotion);
                decimal payMoney;
                decimal discount;
                CalculateType calculateType;
                DiscountType discountType = DiscountType.ITEM_MANUAL_DISCOUNT;
                if (basketItem.ManualGift) {
                    payMoney = decimal.Zero;
                    discount = decimal.Zero;
                    calculateType = CalculateType.Money;
                    discountType = DiscountType.ITEM_MANUAL_GIFT;
                } else if (basketItem.ManualAmount != null) {
                    payMoney = NumberUtil.getMoneyAfterRound(basketItem.ManualAmount - basketItem.getTotalMoney(DiscountMode.No_Enjoy_Promotion));
                    discount = getDiscount(unitMoney, payMoney);
                    calculateType = CalculateType.Money;
                } else if (basketItem.ManualPrice != null) {
                    payMoney = NumberUtil.getMoneyAfterRound(basketItem.ManualPrice * basketItem.Quantity) + basketItem.getTotalAdditionalMoney(DiscountMode.Enjoy_Promotion);
                    discount = getDiscount(unitMoney, payMoney);
                    calculateType = CalculateType.Price;
                } else if (basketItem.ManualDiscount != null && basketItem.ManualDiscount != FULLDISCOUNT && basketItem.ManualDiscount != decimal.Zero) {
                    payMoney = NumberUtil.getMoneyAfterRound(unitMoney * basketItem.ManualDiscount / 100M);
                    discount = basketItem.ManualDiscount.Value;
                    calculateType = CalculateType.Discount;
                } else {
                    continue;
                }
                decimal discountMoney = unitMoney - payMoney;
                if (discountMoney == decimal.Zero) {
                    continue;
                }

                // one group for the rule, used once per line it changed
                if (discountCompositeGroup == null) {
                    discountCompositeGroup = new DiscountCompositeGroup(result, discountModel);
                }
                discountCompositeGroup.addUseCount(1);

                decimal unitPrice = basketItem.getTotalPrice(DiscountMode.Enjoy_Promotion);
                DiscountComposite discountComposite = new DiscountComposite(discountCompositeGroup);
                discountComposite.DiscountMode = DiscountMode.Enjoy_Promotion;
                discountComposite.CalculateType = calculateType;
                discountComposite.DiscountType = discountType;
                discountComposite.Quantity = basketItem.Quantity;
                discountComposite.Discount = discount;
                discountComposite.DiscountMoney = discountMoney;
                discountComposite.DiscountPrice = basketItem.Quantity == decimal.Zero ? discountMoney : unitPrice - NumberUtil.getPriceAfterRound(payMoney / basketItem.Quantity);
                discountComposite.CredentialPrice = unitPrice;
                discountComposite.CredentialMoney = unitMoney;
                basketItem.addDiscountComposite(discountComposite);
            }
        }

        /// <summary>
        /// Percent of the money still paid, as the line's Discount gives it.
        /// </summary>
        private static decimal getDiscount(decimal unitMoney, decimal payMoney) {
            return unitMoney == decimal.Zero ? FULLDISCOUNT : Math.Round(payMoney * 100M / unitMoney, 2, MidpointRounding.AwayFromZero);
        }
    }
}
