using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The member's coupons on the payment page: the coupons the member holds, choosing some (by tapping
    /// or by scanning a coupon code), and using them on the order, which takes their discount off.
    /// Held in no part: written from its callers (CouponItemViewModel, the member, scan-code and
    /// subtotal view models, the coupon list views and the entrance controls).
    /// </summary>
    public class CouponSelectViewModel : OrderDiscountOperateViewModel
    {
        private readonly ObservableCollection<CouponItemViewModel> _customerCouponItems = new ObservableCollection<CouponItemViewModel>();
        private readonly List<CouponItemViewModel> _customCodeCoupons = new List<CouponItemViewModel>();
        private int _selectedCouponCount;
        private string _searchCodeCouponKeyword;
        private IEnumerable<CouponItemViewModel> _searchedCouponItems = Enumerable.Empty<CouponItemViewModel>();

        public CouponSelectViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel, context)
        {
            CustomerCouponItems = new ReadOnlyObservableCollection<CouponItemViewModel>(_customerCouponItems);
            SearchCodeCouponCommand = new ActionCommand(() => SearchCodeCoupon());
        }

        /// <summary>What the cashier types in the coupon code list's search box.</summary>
        public string SearchCodeCouponKeyword
        {
            get { return _searchCodeCouponKeyword; }
            set { _searchCodeCouponKeyword = value; RaiseNotifyPropertyChanged(nameof(SearchCodeCouponKeyword)); }
        }

        /// <summary>The member's coupons whose code or name holds the keyword (all of them without one).</summary>
        public IEnumerable<CouponItemViewModel> SearchedCouponItems
        {
            get { return _searchedCouponItems; }
            private set { _searchedCouponItems = value; RaiseNotifyPropertyChanged(nameof(SearchedCouponItems)); }
        }

        public System.Windows.Input.ICommand SearchCodeCouponCommand { get; }

        private void SearchCodeCoupon()
        {
            var keyword = (SearchCodeCouponKeyword ?? string.Empty).Trim();
            SearchedCouponItems = string.IsNullOrEmpty(keyword)
                ? _customerCouponItems.ToList()
                : _customerCouponItems.Where(o => (o.Code ?? string.Empty).Contains(keyword) || (o.Name ?? string.Empty).Contains(keyword)).ToList();
        }

        private PaymentCaculateContext OrderContext => PaymentPageViewModel.Context;

        /// <summary>The coupons of the order's member.</summary>
        public ReadOnlyObservableCollection<CouponItemViewModel> CustomerCouponItems { get; }

        /// <summary>How many coupons are chosen now.</summary>
        public int SelectedCouponCount
        {
            get { return _selectedCouponCount; }
            private set { _selectedCouponCount = value; RaiseNotifyPropertyChanged(nameof(SelectedCouponCount)); }
        }

        /// <summary>Loads the member's coupons (in the background); without a member the list is empty.</summary>
        public Task LoadCustomerCouponAsync()
        {
            var customer = OrderContext?.Customer;
            return Task.Factory.StartNew(() =>
            {
                if (customer == null || customer.UId <= 0)
                {
                    return new List<CouponDto>();
                }
                return ObjectsContainer.GetObject<ICustomerServices>().RefreshCustomerCoupons(customer) ?? new List<CouponDto>();
            }).ContinueWith(t =>
            {
                var coupons = t.Status == TaskStatus.RanToCompletion ? t.Result : new List<CouponDto>();
                PeltalinApplication.Invoke(() => SetCustomerCoupons(coupons));
            });
        }

        internal void SetCustomerCoupons(IEnumerable<CouponDto> coupons)
        {
            _customerCouponItems.Clear();
            _customCodeCoupons.Clear();
            foreach (var coupon in coupons ?? Enumerable.Empty<CouponDto>())
            {
                _customerCouponItems.Add(new CouponItemViewModel(coupon, this) { EnableUseInOrder = true });
            }
            RefreshCouponItemsEnableNow();
            RefreshSelectedCouponCountInfo();
            SearchCodeCoupon();
        }

        /// <summary>
        /// Finds the coupon of the code among the member's coupons and attaches its promotion coupon
        /// (the coupon rule) so it can be used; false when the code is not the member's or its rule is
        /// unknown on this till.
        /// </summary>
        internal bool SearchCoupon(string code, bool isBatchSelect)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return false;
            }
            var item = _customerCouponItems.FirstOrDefault(o => o.Code == code);
            var couponCode = item?.Coupon?.CouponCode;
            if (couponCode == null)
            {
                if (!isBatchSelect)
                {
                    Controller?.ShowMessage(string.Format("未找到券码{0}！".Localize(), code));
                }
                return false;
            }
            var promotionCoupon = ObjectsContainer.GetObject<ICouponRepository>().GetPromotionCouponByUid(couponCode.promotionCouponUid);
            if (promotionCoupon == null)
            {
                if (!isBatchSelect)
                {
                    Controller?.ShowMessage(string.Format("券码{0}对应的优惠券不存在！".Localize(), code));
                }
                return false;
            }
            item.PromotionCoupon = promotionCoupon;
            return item.PromotionCoupon != null;
        }

        private ReadOnlyObservableCollection<CustomCodeCouponCategoryViewModel> _customCodeCouponCategories;

        /// <summary>The store's custom-code coupons by category (loaded when first asked for).</summary>
        public ReadOnlyObservableCollection<CustomCodeCouponCategoryViewModel> CustomCodeCouponCategories
        {
            get
            {
                if (_customCodeCouponCategories == null)
                {
                    var repository = ObjectsContainer.GetObject<ICouponRepository>();
                    var categories = new ObservableCollection<CustomCodeCouponCategoryViewModel>();
                    foreach (var category in repository.GetPromotionCouponCustomCodeCategories() ?? new List<PromotionCouponCustomCodeCategory>())
                    {
                        var item = new CustomCodeCouponCategoryViewModel(category, this);
                        var coupons = repository.GetCouponsByCustomCodeCategoryUid(category.Uid) ?? new List<PromotionCoupon>();
                        item.SetCustomCodeCoupons(new ObservableCollection<CustomCodeCouponViewModel>(coupons.Select(o => new CustomCodeCouponViewModel(o, this))));
                        categories.Add(item);
                    }
                    _customCodeCouponCategories = new ReadOnlyObservableCollection<CustomCodeCouponCategoryViewModel>(categories);
                }
                return _customCodeCouponCategories;
            }
        }

        /// <summary>Shows the coupons of one category (the category of <paramref name="uid"/> becomes the selected one).</summary>
        internal void SelectCustomCodeCouponCategory(long uid)
        {
            foreach (var category in CustomCodeCouponCategories)
            {
                category.IsSelected = category.Uid == uid;
            }
        }

        /// <summary>A coupon chosen by its custom code is used with the member's coupons.</summary>
        internal void AddCustomCodeCoupon(CouponItemViewModel item)
        {
            if (!_customCodeCoupons.Contains(item))
            {
                _customCodeCoupons.Add(item);
            }
            RefreshSelectedCouponCountInfo();
        }

        /// <summary>A coupon chosen by its custom code is no longer chosen.</summary>
        internal void RemoveCustomCodeCoupon(CouponItemViewModel item)
        {
            _customCodeCoupons.Remove(item);
        }

        internal void RefreshSelectedCouponCountInfo()
        {
            SelectedCouponCount = _customerCouponItems.Count(o => o.IsSelected) + _customCodeCoupons.Count(o => o.IsSelected);
        }

        /// <summary>A coupon can be chosen now when the order takes coupons at all.</summary>
        internal void RefreshCouponItemsEnableNow()
        {
            foreach (var item in _customerCouponItems)
            {
                item.EnableUseNow = item.EnableUseInOrder;
            }
        }

        /// <summary>Uses the chosen coupons on the order; their discount is what the order takes off.</summary>
        protected override bool OnConfirmOperate()
        {
            if (OrderContext == null)
            {
                return false;
            }
            var costs = _customerCouponItems.Concat(_customCodeCoupons).Where(o => o.IsSelected).SelectMany(o => o.GetCouponCosts()).ToList();
            decimal discount;
            string msg;
            if (!OrderContext.SetUseCoupons(costs, out discount, out msg))
            {
                Controller?.ShowMessage(msg);
                return false;
            }
            DeductionAmount = discount;
            return true;
        }

        /// <summary>Takes all coupons off the order.</summary>
        protected override bool OnUnselectOperate()
        {
            foreach (var item in _customerCouponItems.Where(o => o.IsSelected).ToList())
            {
                item.IsSelected = false;
            }
            decimal discount;
            string msg;
            return OrderContext == null || OrderContext.SetUseCoupons(Enumerable.Empty<CouponCost>(), out discount, out msg);
        }

        /// <summary>The third-party coupons (source types 6001-6500) among the coupons used on the order.</summary>
        public System.Collections.Generic.IEnumerable<CouponItemViewModel> UsedThirdCoupons =>
            _customerCouponItems.Concat(_customCodeCoupons).Where(o => o.IsSelected && o.PromotionCoupon != null && o.PromotionCoupon.IsThridCoupon()).ToList();

        /// <summary>Takes the third-party coupons off the order and uses the others again; false when that fails.</summary>
        public bool RemoveUsedThirdCouponAndConfirm()
        {
            foreach (var item in UsedThirdCoupons)
            {
                item.IsSelected = false;
            }
            return Confirm();
        }

        /// <summary>Takes the coupon of a discount line off the order and uses the others again.</summary>
        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            var item = _customerCouponItems.Concat(_customCodeCoupons).FirstOrDefault(o => o.IsSelected && o.Code == discountDisplayItem?.CouponCode);
            if (item == null)
            {
                return;
            }
            item.IsSelected = false;
            Confirm();
        }
    }
}
