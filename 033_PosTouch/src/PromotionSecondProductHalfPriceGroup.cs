/*
 * Serializable second-item discount group: a uid, its owner, a rule and the discount applied to
 * the second product. The rule uid comes from the attached rule when that rule's uid is non-zero,
 * else from the stored field. `SecondProductDiscount` is stored as given with no range check, so
 * its scale is set by whoever writes it.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    public class PromotionSecondProductHalfPriceGroup
    {
        private long uId;
        private long userId;
        private long promotionRuleUId;
        private decimal secondProductDiscount;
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
                // For example, a stored 4 with an attached rule of uid 0 reads as 4; with uid 6 it
                // reads as 6.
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
        /// Not validated; zero, negative or large values are kept as given.
        /// </summary>
        public decimal SecondProductDiscount
        {
            get
            {
                return this.secondProductDiscount;
            }
            set
            {
                this.secondProductDiscount = value;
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
