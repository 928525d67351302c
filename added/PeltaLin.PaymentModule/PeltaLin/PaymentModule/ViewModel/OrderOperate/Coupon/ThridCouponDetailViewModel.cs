using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.ViewModel.OrderOperate.Coupon
{
    /// <summary>
    /// One coupon of a third-party code that stands for several coupons (a row of
    /// ThridCouponItemViewModel.Details): the item selects the first Quantity rows (SetSelected), and
    /// those are the coupons it uses on the order.
    /// </summary>
    public class ThridCouponDetailViewModel : Bindable
    {
        private bool _isSelected;

        public ThridCouponDetailViewModel(PromotionCoupon coupon)
        {
            Coupon = coupon;
        }

        public PromotionCoupon Coupon { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            private set { _isSelected = value; RaiseNotifyPropertyChanged(nameof(IsSelected)); }
        }

        public void SetSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }
    }
}
