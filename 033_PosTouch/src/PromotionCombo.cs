/*
 * Serializable combo-promotion line. It links a product and quantity to a combo group and a rule,
 * each either by stored uid or by an attached object. Each uid getter prefers the uid of the
 * attached object when that object is present and its uid is non-zero, and otherwise returns the
 * stored field. While such an object is attached, values written through the setter stay hidden.
 * Clearing the object, or giving it uid 0, exposes the stored value again.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    public class PromotionCombo
    {
        private long uId;
        private long userId;
        private long promotionRuleUId;
        private long productUId;
        private decimal productQuantity;
        private long promotionComboGroupUId;
        private Product sdkProduct;
        private PromotionComboGroup sdkPromotionComboGroup;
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
                // For example, a stored 5 with an attached rule of uid 9 reads as 9; with an
                // attached rule of uid 0, or no rule, it reads as 5.
                if (this.SdkPromotionRule != null && this.SdkPromotionRule.UId != 0L)
                {
                    return this.SdkPromotionRule.UId;
                }
                return this.promotionRuleUId;
            }
            set
            {
                // Writes only the stored fallback; an attached rule with a non-zero uid still wins
                // on read.
                this.promotionRuleUId = value;
            }
        }

        public long ProductUId
        {
            get
            {
                // The cast to object makes this a reference null test, bypassing any equality
                // operator `Product` may define.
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

        /// <summary>
        /// Quantity is stored as set; no fallback to the attached product.
        /// </summary>
        public decimal ProductQuantity
        {
            get
            {
                return this.productQuantity;
            }
            set
            {
                this.productQuantity = value;
            }
        }

        public long PromotionComboGroupUId
        {
            get
            {
                // Same fallback rule for the group: a non-zero `uid` on the attached group
                // overrides the stored value.
                if (this.SdkPromotionComboGroup != null && this.SdkPromotionComboGroup.uid != 0L)
                {
                    return this.SdkPromotionComboGroup.uid;
                }
                return this.promotionComboGroupUId;
            }
            set
            {
                this.promotionComboGroupUId = value;
            }
        }

        /// <summary>
        /// Plain stored uid with no object fallback, unlike the three ids above.
        /// </summary>
        public long PromotionOptionPackageUid { get; set; }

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

        public PromotionComboGroup SdkPromotionComboGroup
        {
            get
            {
                return this.sdkPromotionComboGroup;
            }
            set
            {
                this.sdkPromotionComboGroup = value;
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
