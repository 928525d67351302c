/*
 * Holds and applies the coupon quantity for one custom code in a shopping cart. The constructor
 * checks its inputs and reads a system setting that picks append mode or set-quantity mode. It
 * then fills the name and description from the coupon repository and the starting Quantity from
 * the cart. OnConfirm, called by the quantity page, takes one of two paths. Append validates the
 * code and adds one coupon. Set-quantity checks that Quantity is in 0 to 100, validates, removes
 * every coupon with this code and appends Quantity copies. Both paths return false with a message
 * when they fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.ShoppingcartModule.Editors.CustomCodeCouponEditor.ViewModels
{
    public class CustomCodeCouponEditorViewModel : Bindable
    {
        private string customCode;
        private string couponName;
        private string description;
        /// <summary>
        /// Starts as the number of cart coupons with this custom code and is then edited through
        /// binding.
        /// </summary>
        private int quantity;

        /// <summary>
        /// 券最大可填数量
        /// </summary>
        private const int MAX_COUPON_QUANTITY = 100;

        /// <summary>
        /// A null cart or a blank code throws before any repository lookup.
        /// </summary>
        public CustomCodeCouponEditorViewModel(string customCode, IShoppingcart shoppingcart)
        {
            if(shoppingcart == null)
            {
                throw new ArgumentNullException(nameof(shoppingcart));
            }

            if(string.IsNullOrWhiteSpace(customCode))
            {
                throw new ArgumentException("自定义码不能为空", nameof(customCode));
            }

            ShoppingcartInstance = shoppingcart;
            this.customCode = customCode;

            var sysTemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            var valueCalculationTypeValue= sysTemSettingRepository.EqualsValue(SystemSettingKey.CustomCouponValueCalculationSystemSetting, "1", "1"); 
            
            //value=1时直接修改数量，否则每次点击券都会增加一张优惠券
            UseAppend = !valueCalculationTypeValue; 

            // Runs last because it reads both customCode and ShoppingcartInstance, which are set
            // above.
            InitByCustomCode(customCode);
        }

        private void InitByCustomCode(string customCode)
        {
            // Only the first returned coupon supplies display text; if none comes back, or it is
            // not a PromotionCoupon, CouponName and Description stay null.
            var coupons = InstanceFactory.Current.GetInstance<ICouponRepository>().GetCustomCodeCouponsWithCustomCodes(new[] { customCode });
            if(coupons?.FirstOrDefault() is PromotionCoupon coupon)
            {
                Description = coupon.Description;
                CouponName = coupon.Name;
            }

            // For example, a cart holding three coupons with this code and one other gives
            // Quantity 3; if GetCoupons is not an IEnumerable<PromotionCoupon>, Quantity stays 0.
            if(ShoppingcartInstance.GetCoupons() is IEnumerable<PromotionCoupon> shoppingcartCoupons)
            {
                Quantity = shoppingcartCoupons.Count(o => o.customCode == customCode);
            }
        }

        public IShoppingcart ShoppingcartInstance
        {
            get; private set;
        }
        public string CouponName
        {
            get { return couponName; }
            set
            {
                couponName = value;
                RaiseNotifyPropertyChanged("CouponName");
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaiseNotifyPropertyChanged("Description");
            }
        }
        public int Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value; 
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// Public setter, so the mode chosen from the system setting can be overridden after
        /// construction.
        /// </summary>
        public bool UseAppend { get; set; }
        public bool OnConfirm(out string msg)
        {
            //券数量逻辑 1.循环添加 2.不能为负数 3.要校验是否超过上限
            if (UseAppend)
            {
                return OnAppendConfirm(out msg);
            }
            else
            {
                return OnChangeQuantityConfirm(out msg);
            }
        }

        /// <summary>
        /// Ignores Quantity: each successful confirm adds exactly one coupon, validated against
        /// Customer.Current.
        /// </summary>
        private bool OnAppendConfirm(out string msg)
        {
            var instance = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
            var result = instance.OnValidate(customCode, Customer.Current, out PeltaLinCouponInfo couponInfo, out msg);
            // On failure msg keeps whatever OnValidate wrote into it.
            if (result == false)
            {
                return false;
            }

            var coupon = couponInfo?.PromotionCoupon;
            if (coupon == null)
            {
                msg = "未能获取到优惠券！".Localize();
                return false;
            }

            var coupons = new[] { coupon };
            ShoppingcartInstance.AppendCoupon(coupons, ShoppingcartCheckoutMode.None);
            return true;
        }

        private bool OnChangeQuantityConfirm(out string msg)
        {
            // The range checks run before validation, so an out-of-range quantity is rejected
            // without calling the validator.
            if (Quantity < 0)
            {
                msg = "券数量不能为负数！".Localize();
                return false;
            }

            if (Quantity > MAX_COUPON_QUANTITY)
            {
                msg = string.Format("券数量不能超过{0}张！".Localize(), MAX_COUPON_QUANTITY);
                return false;
            }

            // Zero removes every coupon with this code and skips validation; the empty msg means
            // the page shows no alert.
            if (Quantity == 0)
            {
                ShoppingcartInstance.RemoveCoupon(o => o.customCode == customCode, ShoppingcartCheckoutMode.None);
                msg = string.Empty;
                return true;
            }

            var instance = InstanceFactory.Current.GetInstance<IPeltaLinCouponFastConsume>();
            // Validation comes before any removal, so a failed check leaves the cart's existing
            // coupons unchanged.
            bool verifyResult = instance.OnValidate(customCode, Customer.Current, out PeltaLinCouponInfo couponInfo, out msg);
            if (verifyResult == false)
            {
                return false;
            }

            var coupon = couponInfo?.PromotionCoupon;
            if (coupon == null)
            {
                msg = "未能获取到优惠券！".Localize();
                return false;
            }

            // Removing all matches first makes the final count equal Quantity whatever was there:
            // two in the cart and Quantity 5 gives remove 2, append 5.
            ShoppingcartInstance.RemoveCoupon(o => o.customCode == customCode, ShoppingcartCheckoutMode.CheckoutResult | ShoppingcartCheckoutMode.CheckoutDisplayOnly);
            var newCoupons = new List<PromotionCoupon>();
            for (var i = 0; i < Quantity; i++)
            {
                // Clone is called once per unit, so the list holds Quantity entries built from the
                // validated coupon.
                newCoupons.Add(coupon.Clone());
            }
            ShoppingcartInstance.AppendCoupon(newCoupons, ShoppingcartCheckoutMode.None);

            return true;
        }
    }
}
