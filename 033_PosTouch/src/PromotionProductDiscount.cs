/*
 * Serializable product-discount promotion line. It carries a discount, a discount price, a type
 * and a sell price for one product under one rule. Product and rule uids follow the same rule as
 * the other promotion entries: a non-zero uid on the attached object overrides the stored field.
 * The price fields are stored independently and nothing here reconciles them.
 */
namespace PosTouch
{
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using System;

    [Serializable]
    public class PromotionProductDiscount
    {
        private long uId;
        private long userId;
        private long productUId;
        private double discount;
        private long promotionRuleUId;
        private double promotionProductSelectionRuleUid;
        private PromotionRule sdkPromotionRule;
        private Product sdkProduct;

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

        public long ProductUId
        {
            get
            {
                // The object cast forces a reference null test. An attached product with uid 0
                // falls back to the stored uid.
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
        /// Stored as double while the price fields are decimal; no conversion or range check
        /// happens here.
        /// </summary>
        public double Discount
        {
            get
            {
                return this.discount;
            }
            set
            {
                this.discount = value;
            }
        }

        public long PromotionRuleUId
        {
            get
            {
                // A non-zero uid on the attached rule takes precedence over any value written
                // through the setter.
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

        public double PromotionProductSelectionRuleUid
        {
            get
            {
                return this.promotionProductSelectionRuleUid;
            }
            set
            {
                this.promotionProductSelectionRuleUid = value;
            }
        }

        /// <summary>
        /// `DiscountPrice`, `DiscountType` and `SellPrice` are plain stored values, not computed
        /// from `Discount`.
        /// </summary>
        public decimal DiscountPrice { get; set; }

        public int DiscountType { get; set; }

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

        public decimal SellPrice { get; set; }
    }
}
