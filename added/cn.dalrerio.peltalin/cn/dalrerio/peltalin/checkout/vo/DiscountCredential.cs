using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// What the customer presents for the order: coupon codes, shopping cards, prepaid cards and
    /// privilege cards.
    /// </summary>
    [Serializable]
    public class DiscountCredential
    {
        /// <summary>
        /// True when the shopping cards given may pay for the order.
        /// </summary>
        public bool ApplyShoppingCard { get; set; }

        public List<Coupon> Coupons { get; set; } = new List<Coupon>();

        public List<ShoppingCard> ShoppingCards { get; set; } = new List<ShoppingCard>();

        public List<PrepaidCard> PrepaidCards { get; set; } = new List<PrepaidCard>();

        public List<CustomerPrivilegeCard> CustomerPrivilegeCards { get; set; } = new List<CustomerPrivilegeCard>();

        public void addCouponCode(long promotionCouponUid, string code, DateTime expiredDate, decimal? price, string sourceType)
        {
            Coupons.Add(new Coupon
            {
                PromotionCouponUid = promotionCouponUid,
                Code = code,
                ExpiredDate = expiredDate,
                Price = price,
                SourceType = sourceType
            });
        }

        public void addShoppingCard(ShoppingCard card)
        {
            ShoppingCards.Add(card);
        }

        public void addPrepaidCard(PrepaidCard card)
        {
            PrepaidCards.Add(card);
        }
    }
}
