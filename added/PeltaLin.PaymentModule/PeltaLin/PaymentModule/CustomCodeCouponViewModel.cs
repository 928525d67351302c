using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// A store coupon chosen by its custom code (not a coupon the member holds): the cashier picks it
    /// from its category, how many of it, and it is used on the order with the member's coupons.
    /// Held in no part: written from its callers (CustomCodeCouponCategoryViewModel,
    /// QuickSelectCustomCodeCouponViewModel, SelectCustomCodeCouponPage, CouponCodeListView), as the
    /// coupon item of such a coupon (CouponItemViewModel, built on the promotion coupon itself).
    /// </summary>
    public class CustomCodeCouponViewModel : CouponItemViewModel
    {
        private int _quantity;

        public CustomCodeCouponViewModel(PromotionCoupon coupon, CouponSelectViewModel couponSelectViewModel)
            : base(coupon, couponSelectViewModel)
        {
            InputCode = coupon.customCode;
        }

        /// <summary>The store coupon (its rule).</summary>
        public new PromotionCoupon Coupon => PromotionCoupon;

        public string CustomCode => PromotionCoupon?.customCode;

        /// <summary>The custom-code category the coupon is listed under (the till's coupon picker, 074 CustomCodeCouponSelectViewModel, lists a category's coupons).</summary>
        public long CustomCodeCategoryUid => PromotionCoupon?.CustomCodeCategoryUid ?? 0;

        /// <summary>The chosen mark as the till's coupon picker names it (IsSelected); clearing the picker unmarks every coupon.</summary>
        public bool IsSelect
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }

        /// <summary>How many of the coupon the order uses.</summary>
        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; RaiseNotifyPropertyChanged(nameof(Quantity)); }
        }

        /// <summary>Chooses (or drops) the coupon; true when it is chosen afterwards.</summary>
        public new bool Select()
        {
            base.Select();
            if (IsSelected)
            {
                _couponSelectViewModel.AddCustomCodeCoupon(this);
            }
            return IsSelected;
        }

        /// <summary>One coupon cost per coupon used, each by its custom code.</summary>
        public override IEnumerable<CouponCost> GetCouponCosts()
        {
            var count = Quantity > 0 ? Quantity : 1;
            return Enumerable.Range(0, count).Select(i => new CouponCost { PromotionCoupon = PromotionCoupon, ScanCode = CustomCode }).ToList();
        }
    }
}
