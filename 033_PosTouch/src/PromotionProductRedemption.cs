/*
 * Serializable redemption-promotion entry. It pairs a required total amount with a redemption
 * price and a raw string of redeemable products and counts. The rule uid is taken from the
 * attached rule when that rule's uid is non-zero, else from the stored field. All other members
 * are plain pass-throughs with no checks.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    public class PromotionProductRedemption
    {
        private long uId;
        private long promotionRuleUId;
        private decimal requireTotalAmount;
        private decimal redemptionPrice;
        private string redemptionProductsAndCount;
        private long userId;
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

        public long PromotionRuleUId
        {
            get
            {
                // For example, a stored 3 with an attached rule of uid 0 reads as 3; attach one
                // with uid 8 and it reads as 8.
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
        /// Stored as given; nothing compares it to the redemption price or checks for negatives.
        /// </summary>
        public decimal RequireTotalAmount
        {
            get
            {
                return this.requireTotalAmount;
            }
            set
            {
                this.requireTotalAmount = value;
            }
        }

        public decimal RedemptionPrice
        {
            get
            {
                return this.redemptionPrice;
            }
            set
            {
                this.redemptionPrice = value;
            }
        }

        /// <summary>
        /// Raw text, not parsed or validated here.
        /// </summary>
        public string RedemptionProductsAndCount
        {
            get
            {
                return this.redemptionProductsAndCount;
            }
            set
            {
                this.redemptionProductsAndCount = value;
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
