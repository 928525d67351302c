/*
 * Applies an order-wide percentage discount to the basket lines that still allow it. The lines are
 * picked from the result and then filtered. The total amount taken off is computed once on the
 * combined total of those lines. Each line then gets its own share, and the first line gets
 * whatever is left, so the shares add up exactly to the total despite rounding.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using cn.dalrerio.peltalin.checkout.vo;
using cn.dalrerio.peltalin.checkout.util;

namespace cn.dalrerio.peltalin.checkout.discount.rule
{
    /// <summary>
    /// 整单折扣
    /// </summary>
    public class EntireDiscountRule : DiscountRule
    {
        public DiscountModelType getDiscountModelType() {
            return DiscountModelType.ENTIRE_DISCOUNT;
        }

        public void calculate(DiscountContext context, DiscountResult result) {
            // EntireDiscount is the percentage of the price that is still paid, so 100 means
            // nothing is taken off and no group or composite is created.
            if (context.EntireDiscount == 100M)
            {
                //不打折，直接退出
                return;
            }

            DiscountModel discountModel = new DiscountModel(getDiscountModelType());
            IList<BasketItem> availableBasketItems = result.basketItemsEnjoyExceptDiscountModel(discountModel);
            availableBasketItems = getAvailableBasketItems(availableBasketItems);
            if (availableBasketItems.Count <= 0) {
                return;
            }

            // 创建优惠组
            DiscountCompositeGroup discountCompositeGroup = new DiscountCompositeGroup(result, discountModel);
            // The whole order forms one discount group, counted as one use whatever the number of
            // lines.
            discountCompositeGroup.addUseCount(1);

            // 计算折扣金额
            Decimal? totalMoney = getTotalMoney(availableBasketItems);
            // Despite its name, this is the rounded amount still payable. remainMoney below is the
            // amount taken off: for example, a total of 30 at 90 gives 27 payable and 3 off.
            Decimal? discountMoney = NumberUtil.getMoneyAfterRound(totalMoney * context.EntireDiscount / 100M);
            // Since the totals are nullable decimals, a null line total makes these sums null.
            Decimal? remainMoney = totalMoney - discountMoney;
            Decimal? moneyPlaceholder = 0;
            for(int i=availableBasketItems.Count-1; i>=0; i--) {
                BasketItem availableBasketItem = availableBasketItems[i];
                Decimal? unitMoney = getTotalMoney(availableBasketItem);
                if (unitMoney > decimal.Zero) {
                    Decimal? unitPrice = getTotalPrice(availableBasketItem);

                    DiscountComposite discountComposite = new DiscountComposite(discountCompositeGroup);
                    discountComposite.DiscountMode = DiscountMode.Enjoy_Promotion;
                    discountComposite.CalculateType = CalculateType.Money;
                    discountComposite.DiscountType = DiscountType.ENTIRE_DISCOUNT;
                    // For lines carrying the customer pass product discount, the discount applies
                    // to their additional amount and not to the main one.
                    if (availableBasketItem.hasDiscountType(DiscountType.CUSTOMER_PASS_PRODUCT_DISCOUNT)) {
                        discountComposite.SubjectType = SubjectType.Additional;
                    }
                    discountComposite.Quantity = availableBasketItem.Quantity;
                    discountComposite.Discount = context.EntireDiscount;
                    if (i == 0){// 最后一个商品的折扣金额取差值
                        discountComposite.DiscountMoney = remainMoney - moneyPlaceholder;
                    } else {
                        discountComposite.DiscountMoney = unitMoney - NumberUtil.getMoneyAfterRound(unitMoney * context.EntireDiscount / 100M);
                        moneyPlaceholder += discountComposite.DiscountMoney;
                    }
                    // The per-unit price reduction comes from the line's remaining money spread
                    // over its quantity, rounded as a price.
                    discountComposite.DiscountPrice = unitPrice - NumberUtil.getPriceAfterRound((unitMoney - discountComposite.DiscountMoney) / discountComposite.Quantity);
                    discountComposite.CredentialPrice = unitPrice;
                    discountComposite.CredentialMoney = unitMoney;
                    availableBasketItem.addDiscountComposite(discountComposite);
                }
            }
        }

        /// <summary>
        /// Adds up the per-line amounts using the same choice between additional and normal totals
        /// that the loop uses.
        /// </summary>
        private Decimal? getTotalMoney(ICollection<BasketItem> basketItems) {
            Decimal? totalMoney = 0;
            foreach (BasketItem basketItem in basketItems)
            {
                totalMoney = totalMoney + getTotalMoney(basketItem);
            }
            return totalMoney;
        }

        /// <summary>
        /// The choice between the additional and the normal total must match getTotalPrice and the
        /// SubjectType set in calculate.
        /// </summary>
        private Decimal? getTotalMoney(BasketItem basketItem) {
            if (basketItem.hasDiscountType(DiscountType.CUSTOMER_PASS_PRODUCT_DISCOUNT)) {
                return basketItem.getTotalAdditionalMoney(DiscountMode.Enjoy_Promotion);
            } else {
                return basketItem.getTotalMoney(DiscountMode.Enjoy_Promotion);
            }
        }

        private Decimal? getTotalPrice(BasketItem basketItem) {
            if (basketItem.hasDiscountType(DiscountType.CUSTOMER_PASS_PRODUCT_DISCOUNT)) {
                return basketItem.getTotalAdditionalPrice(DiscountMode.Enjoy_Promotion);
            } else {
                return basketItem.getTotalPrice(DiscountMode.Enjoy_Promotion);
            }
        }

        private IList<BasketItem> getAvailableBasketItems(IList<BasketItem> basketItems) {
            IList<BasketItem> availableBasketItems = new List<BasketItem>();
            foreach (BasketItem basketItem in basketItems) {
                // Lines flagged DisableEntireDiscount are left out, both from the total and from
                // the split.
                if (!basketItem.DisableEntireDiscount) {// 不排除，即适用
                    availableBasketItems.Add(basketItem);
                }
            }
            return availableBasketItems;
        }
    }
}
