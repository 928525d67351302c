/*
 * Serializable JsonResult subtype that groups, in one instance, lists of cashier, cashier auth,
 * category, guider, product, image, promotion, restaurant area and table, option, user, attribute
 * and case item records. SdkUserOption and Datetime are the only members that are not lists. Every
 * property only passes through its private field. Nothing is initialised, merged or derived, so
 * whatever fills the object decides which collections hold data.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkFirstSync : JsonResult
    {
        /// <summary>
        /// No list field starts with a value, and no property substitutes an empty list, so a
        /// reader must null-check any collection that was not populated before iterating it.
        /// </summary>
        private List<CashierAuth> sdkCashierAuths;

        public List<CashierAuth> SdkCashierAuths
        {
            get { return sdkCashierAuths; }
            set { sdkCashierAuths = value; }
        }

        private List<Cashier> sdkCashiers;

        public List<Cashier> SdkCashiers
        {
            get { return sdkCashiers; }
            set { sdkCashiers = value; }
        }

        private List<Category> sdkCategories;

        public List<Category> SdkCategories
        {
            get { return sdkCategories; }
            set { sdkCategories = value; }
        }

        private List<Guider> sdkGuiders;

        public List<Guider> SdkGuiders
        {
            get { return sdkGuiders; }
            set { sdkGuiders = value; }
        }

        private List<Product> sdkProducts;

        public List<Product> SdkProducts
        {
            get { return sdkProducts; }
            set { sdkProducts = value; }
        }

        private List<ProductImage> sdkProductImages;

        public List<ProductImage> SdkProductImages
        {
            get { return sdkProductImages; }
            set { sdkProductImages = value; }
        }

        private List<PromotionGift> sdkPromotionGifts;

        public List<PromotionGift> SdkPromotionGifts
        {
            get { return sdkPromotionGifts; }
            set { sdkPromotionGifts = value; }
        }

        private List<PromotionProductDiscount> sdkPromotionProductDiscounts;

        public List<PromotionProductDiscount> SdkPromotionProductDiscounts
        {
            get { return sdkPromotionProductDiscounts; }
            set { sdkPromotionProductDiscounts = value; }
        }

        private List<PromotionProductRedemption> sdkPromotionProductRedemptions;

        public List<PromotionProductRedemption> SdkPromotionProductRedemptions
        {
            get { return sdkPromotionProductRedemptions; }
            set { sdkPromotionProductRedemptions = value; }
        }

        private List<PromotionRule> sdkPromotionRules;

        public List<PromotionRule> SdkPromotionRules
        {
            get { return sdkPromotionRules; }
            set { sdkPromotionRules = value; }
        }

        /// <summary>
        /// Half-price entries and their groups are kept in two separate flat lists. Nothing in this
        /// class links an entry to its group, so any pairing has to be done by the code that reads
        /// both lists.
        /// </summary>
        private List<PromotionSecondProductHalfPrice> sdkPromotionSecondProductHalfPrices;

        public List<PromotionSecondProductHalfPrice> SdkPromotionSecondProductHalfPrices
        {
            get { return sdkPromotionSecondProductHalfPrices; }
            set { sdkPromotionSecondProductHalfPrices = value; }
        }

        private List<PromotionSecondProductHalfPriceGroup> sdkPromotionSecondProductHalfPriceGroups;

        public List<PromotionSecondProductHalfPriceGroup> SdkPromotionSecondProductHalfPriceGroups
        {
            get { return sdkPromotionSecondProductHalfPriceGroups; }
            set { sdkPromotionSecondProductHalfPriceGroups = value; }
        }

        /// <summary>
        /// Combos are likewise kept apart from their groups, which sit in SdkPromotionComboGroups
        /// further down; the order in which the members are declared carries no grouping.
        /// </summary>
        private List<PromotionCombo> sdkPromotionCombos;

        public List<PromotionCombo> SdkPromotionCombos
        {
            get { return sdkPromotionCombos; }
            set { sdkPromotionCombos = value; }
        }

        private List<PromotionCashBack> sdkPromotionCashBacks;

        public List<PromotionCashBack> SdkPromotionCashBacks
        {
            get { return sdkPromotionCashBacks; }
            set { sdkPromotionCashBacks = value; }
        }

        private List<PromotionComboGroup> sdkPromotionComboGroups;

        public List<PromotionComboGroup> SdkPromotionComboGroups
        {
            get { return sdkPromotionComboGroups; }
            set { sdkPromotionComboGroups = value; }
        }

        private List<PromotionCoupon> sdkPromotionCoupons;

        public List<PromotionCoupon> SdkPromotionCoupons
        {
            get { return sdkPromotionCoupons; }
            set { sdkPromotionCoupons = value; }
        }

        private List<RestaurantArea> sdkRestaurantAreas;

        public List<RestaurantArea> SdkRestaurantAreas
        {
            get { return sdkRestaurantAreas; }
            set { sdkRestaurantAreas = value; }
        }

        private List<RestaurantTable> sdkRestaurantTables;

        public List<RestaurantTable> SdkRestaurantTables
        {
            get { return sdkRestaurantTables; }
            set { sdkRestaurantTables = value; }
        }

        private List<ProductOption> sdkProductOptions;

        public List<ProductOption> SdkProductOptions
        {
            get { return sdkProductOptions; }
            set { sdkProductOptions = value; }
        }

        /// <summary>
        /// Typed as a list of Owner, the same base type that AddTicketObject, SdkProductRequest and
        /// SdkReverseTicket extend, even though the property is named SdkUsers.
        /// </summary>
        private List<Owner> sdkUsers;

        public List<Owner> SdkUsers
        {
            get { return sdkUsers; }
            set { sdkUsers = value; }
        }

        private List<CategoryOption> sdkCategoryOptions;

        public List<CategoryOption> SdkCategoryOptions
        {
            get { return sdkCategoryOptions; }
            set { sdkCategoryOptions = value; }
        }

        /// <summary>
        /// Unlike the members around it, this holds a single UserOption instead of a list, so it is
        /// null rather than empty when absent.
        /// </summary>
        private UserOption sdkUserOption;

        public UserOption SdkUserOption
        {
            get { return sdkUserOption; }
            set { sdkUserOption = value; }
        }

        /// <summary>
        /// Uses the local SdkProductAttribute subclass, so each attribute entry can also carry its
        /// own list of ProductAttributeMapping records.
        /// </summary>
        private List<SdkProductAttribute> sdkProductAttributes;

        public List<SdkProductAttribute> SdkProductAttributes
        {
            get { return sdkProductAttributes; }
            set { sdkProductAttributes = value; }
        }

        private List<SdkCaseProductItem> sdkCaseProductItems;

        public List<SdkCaseProductItem> SdkCaseProductItems
        {
            get { return sdkCaseProductItems; }
            set { sdkCaseProductItems = value; }
        }

        /// <summary>
        /// A plain DateTime with no assigned default, so an instance that never sets it reads
        /// DateTime.MinValue.
        /// </summary>
        private DateTime datetime;
        public DateTime Datetime
        {
            get { return datetime; }
            set { datetime = value; }
        }
    }
}
