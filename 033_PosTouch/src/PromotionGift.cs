/*
 * Serializable gift-promotion entry. It links a rule to two strings describing basket products and
 * gift products with counts. The rule uid is read from the attached rule when it has a non-zero
 * uid, else from the stored field. The two strings are held raw and never parsed here.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    public class PromotionGift
    {
        private long uId;
        private long userId;
        private long promotionRuleUId;
        private string basketProductsAndCount;
        private string giftProductsAndCount;
        private PromotionRule sdkPromotionRule;

        public long UId
        {
            get
            {
                return this.uId;
            }
            set
            {
                this.uId = value;
            }
        }

        public long UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        public long PromotionRuleUId
        {
            get
            {
                // An attached rule with uid 0, or none at all, falls back to the value last set;
                // otherwise the setter's value is hidden.
                if (this.SdkPromotionRule != null && this.SdkPromotionRule.UId != 0L)
                {
                    return this.SdkPromotionRule.UId;
                }
                return this.promotionRuleUId;
            }
            set
            {
                this.promotionRuleUId = value;
            }
        }

        /// <summary>
        /// Raw text; whatever format the counts use is interpreted elsewhere, and no check is made
        /// here.
        /// </summary>
        public string BasketProductsAndCount
        {
            get
            {
                return this.basketProductsAndCount;
            }
            set
            {
                this.basketProductsAndCount = value;
            }
        }

        public string GiftProductsAndCount
        {
            get
            {
                return this.giftProductsAndCount;
            }
            set
            {
                this.giftProductsAndCount = value;
            }
        }

        public PromotionRule SdkPromotionRule
        {
            get
            {
                return this.sdkPromotionRule;
            }
            set
            {
                this.sdkPromotionRule = value;
            }
        }
    }
}
