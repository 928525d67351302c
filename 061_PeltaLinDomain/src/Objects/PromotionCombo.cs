/*
 * Represents one product entry in a promotion combo: it links a promotion rule, a product, a combo
 * group and an option package, with a quantity and a sort order. Each of the three link-id getters
 * returns the uid of its attached object (SdkPromotionRule, SdkProduct or SdkPromotionComboGroup)
 * when that object is set and its uid is nonzero. Otherwise the getter falls back to the stored
 * field. Attaching an object therefore overrides whatever value Create read from the row.
 */
namespace PeltaLin.Domain.Objects
{
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Data;

    [Serializable]
    public partial class PromotionCombo
    {
        private long uId;
        private long userId;
        private long promotionRuleUId;
        private long productUId;
        private long productQuantity;
        private long promotionComboGroupUId;
        private Product sdkProduct;
        private PromotionComboGroup sdkPromotionComboGroup;
        private PromotionRule sdkPromotionRule;

        public long UId
        {
            get { return uId; }
            set { uId = value; }
        }

        public long UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// While SdkPromotionRule has a nonzero UId, the setter's value stays hidden; it shows
        /// again only after the object is cleared or its UId becomes 0.
        /// </summary>
        public long PromotionRuleUId
        {
            get
            {
                if (SdkPromotionRule != null && SdkPromotionRule.UId != 0)
                    return SdkPromotionRule.UId;
                return promotionRuleUId;
            }
            set { promotionRuleUId = value; }
        }

        public long ProductUId
        {
            get
            {
                if (SdkProduct != null && SdkProduct.uId != 0)
                    return SdkProduct.uId;
                return productUId;
            }
            set { productUId = value; }
        }

        public long ProductQuantity
        {
            get { return productQuantity; }
            set { productQuantity = value; }
        }

        public long PromotionComboGroupUId
        {
            get
            {
                if (SdkPromotionComboGroup != null && SdkPromotionComboGroup.uid != 0)
                    return SdkPromotionComboGroup.uid;
                return promotionComboGroupUId;
            }
            set { promotionComboGroupUId = value; }
        }

        /// <summary>
        /// Unlike the other counts, this one is nullable, so a missing limit stays distinct from 0.
        /// </summary>
        public int? maxOptionQuantity { get; set; }

        public long PromotionOptionPackageUid { get; set; }

        public Product SdkProduct
        {
            get { return sdkProduct; }
            set { sdkProduct = value; }
        }

        public PromotionComboGroup SdkPromotionComboGroup
        {
            get { return sdkPromotionComboGroup; }
            set { sdkPromotionComboGroup = value; }
        }

        public PromotionRule SdkPromotionRule
        {
            get { return sdkPromotionRule; }
            set { sdkPromotionRule = value; }
        }

        public int SortValue { get; set; }

        /// <summary>
        /// Create fills only plain values and leaves all three Sdk objects null, so the link-id
        /// getters return these row values until an object is assigned.
        /// </summary>
        internal static PromotionCombo Create(DataRow row)
        {
            return new PromotionCombo
            {
                UId = row.GetValue<long>("uId", 0L),
                UserId = row.GetValue<long>("userId", 0L),
                PromotionRuleUId = row.GetValue<long>("promotionRuleUId", 0L),
                ProductUId = row.GetValue<long>("productUId", 0L),
                ProductQuantity = row.GetValue<long>("productQuantity", 0L),
                PromotionComboGroupUId = row.GetValue<long>("promotionComboGroupUId", 0L),
                PromotionOptionPackageUid = row.GetValue<long>("promotionOptionPackageUid", 0L),
                SortValue = row.GetValue<int>("sortValue", 0),
                maxOptionQuantity = row.GetNullableValue<int>("maxOptionQuantity")
            };
        }
    }
}
