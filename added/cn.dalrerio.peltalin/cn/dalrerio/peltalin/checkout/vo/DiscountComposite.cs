using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// One discount on one basket item: what kind (DiscountType), on what (SubjectType: the goods
    /// or their add-ons), the money it takes off (DiscountMoney) and per unit (DiscountPrice), the
    /// rate (Discount, percent still paid) and the price/money it was taken from (Credential*).
    /// It belongs to the composite group of the rule use that made it.
    /// </summary>
    [Serializable]
    public class DiscountComposite
    {
        public DiscountComposite(DiscountCompositeGroup discountCompositeGroup)
        {
            DiscountCompositeGroup = discountCompositeGroup;
            if (discountCompositeGroup != null)
            {
                discountCompositeGroup.addDiscountComposite(this);
            }
        }

        public DiscountCompositeGroup DiscountCompositeGroup { get; private set; }

        public DiscountMode DiscountMode { get; set; }

        public CalculateType CalculateType { get; set; }

        public DiscountType DiscountType { get; set; }

        public SubjectType SubjectType { get; set; }

        public decimal Quantity { get; set; }

        public decimal? Discount { get; set; }

        public decimal? DiscountMoney { get; set; }

        public decimal? DiscountPrice { get; set; }

        public decimal? CredentialPrice { get; set; }

        public decimal? CredentialMoney { get; set; }

        public ThirdDiscount ThirdDiscount { get; set; }

        /// <summary>
        /// True when the discount is booked as income (a coupon paid for by someone else), so it
        /// is a financial offset and not a business discount.
        /// </summary>
        public bool IsOpenIncome { get; set; }

        public long? CustomerPrivilegeCardItemId { get; set; }

        public long? PromotionRuleUid
        {
            get { return DiscountCompositeGroup?.DiscountModel?.PromotionRuleConfiguration?.PromotionRule?.Uid; }
        }

        public long? PromotionRuleUserId
        {
            get { return DiscountCompositeGroup?.DiscountModel?.PromotionRuleConfiguration?.PromotionRule?.UserId; }
        }
    }
}
