using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.ViewModel.OrderOperate.Coupon
{
    /// <summary>
    /// The coupon list of the aggregate consumption (AggregateConsumptionCouponListView): the
    /// member's coupons of the payment page's coupon selection, and the search box that finds a
    /// coupon by its code and uses it. Held in no part: written from the view's code-behind (its
    /// MessageController and SearchCoupon) and the coupon selection it lists (CouponSelectViewModel).
    /// </summary>
    public class AggregateConsumptionCouponListViewModel : Bindable
    {
        private readonly IMessageController _messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        private string _keyword;

        public AggregateConsumptionCouponListViewModel(CouponSelectViewModel couponSelectViewModel)
        {
            CouponSelectViewModel = couponSelectViewModel ?? throw new ArgumentNullException(nameof(couponSelectViewModel));
        }

        public CouponSelectViewModel CouponSelectViewModel { get; }

        public IMessageController MessageController => _messageController;

        /// <summary>The coupons the list shows (the member's coupons).</summary>
        public ReadOnlyObservableCollection<CouponItemViewModel> CouponItems => CouponSelectViewModel.CustomerCouponItems;

        /// <summary>The coupon code typed or scanned into the search box.</summary>
        public string Keyword
        {
            get { return _keyword; }
            set { _keyword = value; RaiseNotifyPropertyChanged(nameof(Keyword)); }
        }

        /// <summary>Uses the listed coupon whose code is the keyword; the box is cleared when it is found.</summary>
        public void SearchCoupon()
        {
            var code = (Keyword ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            var item = CouponItems.FirstOrDefault(o => o.Code == code);
            if (item == null)
            {
                MessageController.Alert(string.Format("未找到券码{0}！".Localize(), code));
                return;
            }
            if (!item.IsSelected)
            {
                item.UseCoupon();
            }
            Keyword = string.Empty;
        }
    }
}
