using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    /// <summary>
    /// A cart that works beside the main one (the batch coupon scan of a table order, the
    /// appointment item editor): it may keep its coupon scan inputs to itself instead of
    /// registering them as the till's, and may stay silent on the global cart-changed event.
    /// </summary>
    public partial class ShoppingcartInstance
    {
        private readonly bool publishGlobalShoppingcartChangedEvent = true;

        /// <param name="registerCouponInputs">register this cart's coupon scan inputs as the till's.</param>
        public ShoppingcartInstance(bool registerCouponInputs)
            : this(registerCouponInputs, true, false)
        {
        }

        /// <param name="registerCouponInputs">register this cart's coupon scan inputs as the till's.</param>
        /// <param name="publishGlobalShoppingcartChangedEvent">raise the application-wide ShoppingcartChangedEvent on changes.</param>
        /// <param name="ownCouponInputs">when not registered, still create coupon scan inputs bound to this cart (read through GetFastCouponScan).</param>
        public ShoppingcartInstance(bool registerCouponInputs, bool publishGlobalShoppingcartChangedEvent, bool ownCouponInputs)
        {
            this.publishGlobalShoppingcartChangedEvent = publishGlobalShoppingcartChangedEvent;
            if (registerCouponInputs)
            {
                InitCouponInput();
            }
            else if (ownCouponInputs)
            {
                couponProductInput = NewCouponProductInput();
                thridCouponProductInput = new ThridCouponProductInput();
                thridCouponProductInput.ShoppingcartInstance = this;
            }
        }

        protected virtual bool PublishGlobalShoppingcartChangedEvent => publishGlobalShoppingcartChangedEvent;

        /// <summary>
        /// The key the till's start registers the maker of the PeltaLin coupon scan under (a
        /// Func&lt;ShoppingcartInstance, IFastCouponScan&gt;): that scan, 074's CouponProductInput
        /// (RetailShoppingcartInstance.CouponProduct.cs), books the fast-consumed coupons' payments
        /// through the exe's payment context, so it is built in the PosTouch exe.
        /// </summary>
        public const string CouponProductInputKey = "pospalcoupon";

        /// <summary>The PeltaLin coupon scan bound to this cart; none when no start registered its maker.</summary>
        private IFastCouponScan NewCouponProductInput()
        {
            return InstanceFactory.Current.GetInstance<Func<ShoppingcartInstance, IFastCouponScan>>(CouponProductInputKey, true)?.Invoke(this);
        }

        /// <summary>
        /// This cart's own coupon scan input under the key the till registers it by
        /// (CouponProductInputKey or "thirdCoupon"); null for another key or when the cart has none.
        /// </summary>
        public IFastCouponScan GetFastCouponScan(string key)
        {
            switch (key)
            {
                case CouponProductInputKey:
                    return couponProductInput;
                case "thirdCoupon":
                    return thridCouponProductInput;
                default:
                    return null;
            }
        }
    }
}
