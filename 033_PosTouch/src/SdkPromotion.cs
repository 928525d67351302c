/*
 * Serializable promotion record with an id, a name, a type, an enable flag and start and end
 * times. It also holds one list per promotion kind (combo groups, combos, gifts, product
 * discounts, redemptions, second-item half-price entries and groups, cash backs) and a single
 * coupon. Every property only passes through its private field. Nothing is initialised, checked or
 * derived, so the lists stay null until they are assigned.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkPromotion
    {
        /// <summary>
        /// enable is an int, not a bool; this class defines no meaning for its values.
        /// </summary>
        private int _enable;
        /// <summary>
        /// Nothing checks that endDatetime follows startDatetime, and both read DateTime.MinValue
        /// when unset.
        /// </summary>
        private DateTime _endDatetime;
        private string _name;
        private List<PromotionComboGroup> _sdkPromotionComboGroups;
        private List<PromotionCombo> _sdkPromotionCombos;
        private List<PromotionGift> _sdkPromotionGifts;
        private List<PromotionProductDiscount> _sdkPromotionProductDiscounts;
        /// <summary>
        /// Named without the trailing s that the other list members here use, and that SdkFirstSync
        /// uses for its matching SdkPromotionProductRedemptions.
        /// </summary>
        private List<PromotionProductRedemption> _sdkPromotionProductRedemption;
        private List<PromotionSecondProductHalfPriceGroup> _sdkPromotionSecondProductHalfPriceGroups;
        private List<PromotionSecondProductHalfPrice> _sdkPromotionSecondProductHalfPrices;
        private List<PromotionCashBack> _sdkPromotionCashBacks;
        /// <summary>
        /// A single coupon object, not a list, whereas SdkFirstSync carries coupons as a list.
        /// </summary>
        private PromotionCoupon _sdkPromotionCoupon;
        private DateTime _startDatetime;
        /// <summary>
        /// type is free text, and nothing in this class ties its value to which of the promotion
        /// lists is filled.
        /// </summary>
        private string _type;
        private long _uid;

        public int enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public DateTime endDatetime
        {
            get { return _endDatetime; }
            set { _endDatetime = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<PromotionComboGroup> sdkPromotionComboGroups
        {
            get { return _sdkPromotionComboGroups; }
            set { _sdkPromotionComboGroups = value; }
        }

        public List<PromotionCombo> sdkPromotionCombos
        {
            get { return _sdkPromotionCombos; }
            set { _sdkPromotionCombos = value; }
        }

        public List<PromotionGift> sdkPromotionGifts
        {
            get { return _sdkPromotionGifts; }
            set { _sdkPromotionGifts = value; }
        }

        public List<PromotionProductDiscount> sdkPromotionProductDiscounts
        {
            get { return _sdkPromotionProductDiscounts; }
            set { _sdkPromotionProductDiscounts = value; }
        }

        public List<PromotionProductRedemption> sdkPromotionProductRedemption
        {
            get { return _sdkPromotionProductRedemption; }
            set { _sdkPromotionProductRedemption = value; }
        }

        public List<PromotionSecondProductHalfPriceGroup> sdkPromotionSecondProductHalfPriceGroups
        {
            get { return _sdkPromotionSecondProductHalfPriceGroups; }
            set { _sdkPromotionSecondProductHalfPriceGroups = value; }
        }

        public List<PromotionSecondProductHalfPrice> sdkPromotionSecondProductHalfPrices
        {
            get { return _sdkPromotionSecondProductHalfPrices; }
            set { _sdkPromotionSecondProductHalfPrices = value; }
        }

        public List<PromotionCashBack> sdkPromotionCashBacks
        {
            get { return _sdkPromotionCashBacks; }
            set { _sdkPromotionCashBacks = value; }
        }

        public PromotionCoupon sdkPromotionCoupon
        {
            get { return _sdkPromotionCoupon; }
            set { _sdkPromotionCoupon = value; }
        }

        public DateTime startDatetime
        {
            get { return _startDatetime; }
            set { _startDatetime = value; }
        }

        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        public long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
    }
}
