using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.domain;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// The result of a discount calculation: the basket items with the discount composites the
    /// rules put on them, the composite groups (one per rule use), and the order totals
    /// DiscountService works out from them.
    /// </summary>
    [Serializable]
    public class DiscountResult
    {
        private readonly List<DiscountCompositeGroup> discountCompositeGroups = new List<DiscountCompositeGroup>();

        public DiscountResult()
        {
        }

        public DiscountResult(DiscountContext discountContext)
        {
            DiscountContext = discountContext;
            DiscountBasketItems = discountContext?.Basket?.BasketItems ?? new List<BasketItem>();
            DiscountOptimization = new DiscountOptimization(this);
        }

        public DiscountContext DiscountContext { get; private set; }

        public List<BasketItem> DiscountBasketItems { get; private set; } = new List<BasketItem>();

        public IList<DiscountCompositeGroup> DiscountCompositeGroups
        {
            get { return discountCompositeGroups; }
        }

        public DiscountOptimization DiscountOptimization { get; private set; }

        /// <summary>
        /// Codes of the coupons the calculation used (one entry per use).
        /// </summary>
        public List<string> UsedCouponCodes { get; private set; } = new List<string>();

        /// <summary>
        /// The coupon the order earns, or null.
        /// </summary>
        public PunchCoupon PunchCoupon { get; set; }

        /// <summary>
        /// Wipe-zero/rounding adjustment of the order (added to its amount).
        /// </summary>
        public decimal Rounding { get; set; }

        public decimal TaxFee { get; set; }

        public decimal ServiceFee { get; set; }

        public decimal CustomerRewardPoint { get; set; }

        public decimal AppliedCustomerPoint { get; set; }

        public decimal AppliedMoneyFromCustomerPoint { get; set; }

        /// <summary>
        /// Money of the order: the basket after discounts with the pass-product discounts added back
        /// (the pass products pay that part), service fee, tax not held in the prices, and rounding.
        /// </summary>
        public decimal TotalAmountWithoutPassDiscount { get; set; }

        public decimal PassProductDiscountTotalAmountWithTax
        {
            get
            {
                return DiscountBasketItems.SelectMany(o => o.DiscountComposites)
                    .Where(o => o.DiscountType == DiscountType.CUSTOMER_PASS_PRODUCT_DISCOUNT)
                    .Sum(o => o.DiscountMoney ?? 0M);
            }
        }

        public decimal TotalBasketOriginalAmount
        {
            get { return DiscountBasketItems.Sum(o => o.getTotalOriginalMoney()); }
        }

        /// <summary>Money of the order with the tax not held in the prices (the receipt's total with tax).</summary>
        public decimal getTotalMoneyWithTax()
        {
            return TotalAmountWithoutPassDiscount;
        }

        internal void addDiscountCompositeGroup(DiscountCompositeGroup group)
        {
            discountCompositeGroups.Add(group);
        }

        /// <summary>
        /// Basket items the discount of that model may still apply to: all but lines whose price was
        /// restored and lines that already carry a discount of that model.
        /// </summary>
        public IList<BasketItem> basketItemsEnjoyExceptDiscountModel(DiscountModel discountModel)
        {
            return DiscountBasketItems.Where(o => !o.ManualRecoveryPrice
                && !o.DiscountComposites.Any(c => c.DiscountCompositeGroup?.DiscountModel?.DiscountModelType == discountModel.DiscountModelType))
                .ToList();
        }

        public List<CouponDiscount> getUsedCouponDiscounts()
        {
            return new List<CouponDiscount>();
        }

        /// <summary>
        /// Prepaid cards with the money they pay (RealUseAmount); the rules held pay with none.
        /// </summary>
        public List<PrepaidCard> getPrepaidCardUseMoney()
        {
            return (DiscountContext?.DiscountCredential?.PrepaidCards ?? new List<PrepaidCard>()).Where(o => o.RealUseAmount > decimal.Zero).ToList();
        }

        /// <summary>
        /// Shopping cards with the money they pay (RealUseAmount); the rules held pay with none.
        /// </summary>
        public List<ShoppingCard> getShoppingCardUseMoney()
        {
            return (DiscountContext?.DiscountCredential?.ShoppingCards ?? new List<ShoppingCard>()).Where(o => o.RealUseAmount > decimal.Zero).ToList();
        }

        public decimal getTotalBusiDiscountMoneyOfFinaOffset()
        {
            return DiscountBasketItems.Sum(o => o.getTotalBusiDiscountMoneyOfFinaOffset());
        }

        public decimal getTotalBusiMoneyExceptFinaOffset()
        {
            return DiscountBasketItems.Sum(o => o.getTotalBusiMoneyExceptFinaOffset());
        }
    }
}
