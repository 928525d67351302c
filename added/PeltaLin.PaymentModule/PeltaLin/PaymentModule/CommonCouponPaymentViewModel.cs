using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying with third-party (group-buying) coupons: a coupon is found by its code through the
    /// coupon payment (ICouponCallable.SetScanCode), the ones used are kept on the payment, and with a
    /// member the member's own coupons can be listed page by page (ICustomerCouponService) and chosen.
    /// Held in no part: written from its callers (PaymentMethodsViewModel, CommonCouponItemViewModel,
    /// SelectCustomerCommonCouponPage) and the older PosTouch copy of the same view model.
    /// </summary>
    public class CommonCouponPaymentViewModel : PaymentViewModel
    {
        private const int CustomerCouponsPageSize = 20;
        private readonly ICouponCallable _couponPayment;
        private readonly ObservableCollection<CommonCouponItemViewModel> _usedCoupons = new ObservableCollection<CommonCouponItemViewModel>();
        private readonly ObservableCollection<CommonCouponItemViewModel> _customerCoupons = new ObservableCollection<CommonCouponItemViewModel>();
        private CommonCouponItemViewModel _currentCoupon;
        private bool _isLoadingCustomerCoupons;
        private bool _hasMoreCustomerCoupons = true;
        private int _customerCouponsPage;
        private string _inputCode;

        public CommonCouponPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            _couponPayment = payment as ICouponCallable;
        }

        /// <summary>The coupons used on the order.</summary>
        public ObservableCollection<CommonCouponItemViewModel> UsedCoupons => _usedCoupons;

        /// <summary>The member's coupons listed so far (SelectCustomerCommonCouponPage).</summary>
        public ObservableCollection<CommonCouponItemViewModel> CustomerCoupons => _customerCoupons;

        public CommonCouponItemViewModel CurrentCoupon
        {
            get { return _currentCoupon; }
            private set { _currentCoupon = value; RaiseNotifyPropertyChanged(nameof(CurrentCoupon)); }
        }

        public string InputCode
        {
            get { return _inputCode; }
            set { _inputCode = value; RaiseNotifyPropertyChanged(nameof(InputCode)); }
        }

        /// <summary>The member's coupons can be listed only when the payment serves them and a member is on the order.</summary>
        public bool CanListCustomerCoupons => Payment is ICustomerCouponService && !string.IsNullOrEmpty(GetCustomerUniqueTag());

        public bool IsLoadingCustomerCoupons
        {
            get { return _isLoadingCustomerCoupons; }
            private set { _isLoadingCustomerCoupons = value; RaiseNotifyPropertyChanged(nameof(IsLoadingCustomerCoupons)); }
        }

        /// <summary>
        /// Finds the coupon of <paramref name="code"/>; on success it becomes the current coupon and is
        /// added to the used ones (with its least quantity).
        /// </summary>
        public bool SearchCoupon(string code, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrWhiteSpace(code))
            {
                msg = "请输入券码！".Localize();
                return false;
            }
            if (_couponPayment == null || !_couponPayment.SetScanCode(code.Trim(), out msg))
            {
                return false;
            }
            var item = _couponPayment.GetLastQueryCouponItem();
            if (item == null)
            {
                msg = "未能查到券！".Localize();
                return false;
            }
            var coupon = new CommonCouponItemViewModel(item, this);
            CurrentCoupon = coupon;
            var existing = _usedCoupons.FirstOrDefault(o => o.CouponCode == coupon.CouponCode);
            if (existing != null)
            {
                _usedCoupons.Remove(existing);
            }
            _usedCoupons.Add(coupon);
            return ApplyUsedCoupons(out msg);
        }

        /// <summary>Takes a coupon off the order; with none left the payment itself is taken off.</summary>
        protected internal void RemoveCouponItem(string couponCode)
        {
            var item = _usedCoupons.FirstOrDefault(o => o.CouponCode == couponCode);
            if (item == null)
            {
                return;
            }
            _usedCoupons.Remove(item);
            if (ReferenceEquals(CurrentCoupon, item))
            {
                CurrentCoupon = _usedCoupons.LastOrDefault();
            }
            if (_usedCoupons.Any())
            {
                string msg;
                if (!ApplyUsedCoupons(out msg))
                {
                    Controller?.ShowMessage(msg);
                }
            }
            else
            {
                _couponPayment?.ResetCoupon();
                UnselectPayment();
            }
        }

        /// <summary>Loads the next page of the member's coupons; false with the reason when it can't.</summary>
        public bool TryLoadNextCustomerCoupons(out string msg)
        {
            msg = string.Empty;
            if (IsLoadingCustomerCoupons || !_hasMoreCustomerCoupons)
            {
                return true;
            }
            var service = Payment as ICustomerCouponService;
            var customerTag = GetCustomerUniqueTag();
            if (service == null || string.IsNullOrEmpty(customerTag))
            {
                msg = "请先选择会员！".Localize();
                return false;
            }
            IsLoadingCustomerCoupons = true;
            try
            {
                Customer customer;
                List<CommonCoupon> coupons;
                bool hasMore;
                if (!service.TryListCouponByCustomer(customerTag, _customerCouponsPage + 1, out customer, out coupons, out hasMore, out msg, CustomerCouponsPageSize))
                {
                    return false;
                }
                _customerCouponsPage++;
                _hasMoreCustomerCoupons = hasMore;
                foreach (var coupon in coupons ?? new List<CommonCoupon>())
                {
                    if (coupon?.CommonCouponItem == null || _customerCoupons.Any(o => o.CouponCode == coupon.CouponCode))
                    {
                        continue;
                    }
                    var item = new CommonCouponItemViewModel(coupon.CommonCouponItem, this);
                    item.IsSelected = _usedCoupons.Any(o => o.CouponCode == item.CouponCode) && item.CanUse;
                    _customerCoupons.Add(item);
                }
                return true;
            }
            finally
            {
                IsLoadingCustomerCoupons = false;
            }
        }

        /// <summary>Uses the member's coupons chosen on the list (replacing the earlier choice).</summary>
        public bool ConfirmUseCustomerCoupons(out string msg)
        {
            msg = string.Empty;
            var selected = _customerCoupons.Where(o => o.IsSelected && o.CanUse).ToList();
            if (!selected.Any())
            {
                msg = "请选择优惠券！".Localize();
                return false;
            }
            _usedCoupons.Clear();
            foreach (var item in selected)
            {
                _usedCoupons.Add(item);
            }
            CurrentCoupon = selected.LastOrDefault();
            return ApplyUsedCoupons(out msg);
        }

        /// <summary>Hands the used coupons to the payment and takes the amount they pay.</summary>
        private bool ApplyUsedCoupons(out string msg)
        {
            msg = string.Empty;
            if (_couponPayment == null)
            {
                return false;
            }
            var coupons = _usedCoupons.Select(o => new CommonCoupon
            {
                CommonCouponItem = o.CouponItem,
                CouponCode = o.CouponCode,
                CouponOrderNo = o.CouponItem?.couponOrderNo,
                CouponType = o.CouponType,
                DealValue = o.DealValue,
                PaymethodCode = PaymentCode,
                Quantity = o.Quantity,
                LocalOrderNo = o.CouponItem?.LocalOrderNo
            }).ToList();
            decimal couponsAmount;
            if (!_couponPayment.SetUsedCoupons(coupons, out couponsAmount, out msg))
            {
                return false;
            }
            RequestPayAmount = couponsAmount;
            return ConfirmPayAmount(out msg);
        }

        protected override bool OnUnselectPayment()
        {
            _usedCoupons.Clear();
            CurrentCoupon = null;
            return base.OnUnselectPayment();
        }

        private string GetCustomerUniqueTag()
        {
            var customer = Context?.Customer;
            if (customer == null)
            {
                return null;
            }
            return customer.Number;
        }
    }
}
