/*
 * Serializable entry tying one product to a second-item discount group and a rule. Rule, product
 * and group uids each prefer the uid of the matching attached object when it is present and
 * non-zero, and otherwise return the stored field. Setters write only the stored field, so while
 * an object with a non-zero uid is attached, the setter's value is not what readers see. The
 * discount itself lives on the group.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    public class PromotionSecondProductHalfPrice
    {
        private long uId;
        private long userId;
        private long promotionRuleUId;
        private long productUId;
        private long groupUid;
        private PromotionRule sdkPromotionRule;
        private Product sdkProduct;
        private PromotionSecondProductHalfPriceGroup sdkPromotionSecondProductHalfPriceGroup;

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
                // A rule with uid 0, or no rule, falls back to the stored uid.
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

        public long ProductUId
        {
            get
            {
                // Reference null test via the object cast; a product with uid 0 falls back to the
                // stored uid.
                if ((object)this.SdkProduct != null && this.SdkProduct.uId != 0L)
                {
                    return this.SdkProduct.uId;
                }
                return this.productUId;
            }
            set
            {
                this.productUId = value;
            }
        }

        public long GroupUId
        {
            get
            {
                // Reads `UId` on the group, which itself resolves its own rule uid separately;
                // only the group's own uid is used here.
                if (this.SdkPromotionSecondProductHalfPriceGroup != null && this.SdkPromotionSecondProductHalfPriceGroup.UId != 0L)
                {
                    return this.SdkPromotionSecondProductHalfPriceGroup.UId;
                }
                return this.groupUid;
            }
            set
            {
                // Writes only the fallback field behind the attached group.
                this.groupUid = value;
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

        public Product SdkProduct
        {
            get
            {
                return this.sdkProduct;
            }
            set
            {
                this.sdkProduct = value;
            }
        }

        public PromotionSecondProductHalfPriceGroup SdkPromotionSecondProductHalfPriceGroup
        {
            get
            {
                return this.sdkPromotionSecondProductHalfPriceGroup;
            }
            set
            {
                this.sdkPromotionSecondProductHalfPriceGroup = value;
            }
        }
    }
}
