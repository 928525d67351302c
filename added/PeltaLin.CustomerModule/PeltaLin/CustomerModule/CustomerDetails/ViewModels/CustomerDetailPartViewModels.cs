using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    /// <summary>
    /// The member's consumption figures of the member details (held in no part; written from CustomerDetailsViewModel and
    /// CustomerPanelDetailsViewModel, which Init it with the attached info's cunsumeStatistics).
    /// </summary>
    public class CustomerCunsumeStatisticsViewModel : Bindable
    {
        private CunsumeStatistics _statistics;

        public CunsumeStatistics Statistics
        {
            get { return _statistics; }
            private set { RaiseNotifyPropertyChanged(ref _statistics, value, "Statistics"); }
        }

        public int ConsumeTimes => Statistics?.consumeTimes ?? 0;

        public decimal AverageAmount => Statistics?.averageAmount ?? 0m;

        public decimal TotalTicketAmount => Statistics?.totalTicketAmount ?? 0m;

        public decimal TotalPay => Statistics?.totalPay ?? 0m;

        public decimal TotalRecharge => Statistics?.totalRecharge ?? 0m;

        public Customer Customer { get; private set; }

        internal void Init(CunsumeStatistics statistics, Customer customer)
        {
            Customer = customer;
            Statistics = statistics;
            RaiseNotifyPropertyChanged("ConsumeTimes");
            RaiseNotifyPropertyChanged("AverageAmount");
            RaiseNotifyPropertyChanged("TotalTicketAmount");
            RaiseNotifyPropertyChanged("TotalPay");
            RaiseNotifyPropertyChanged("TotalRecharge");
        }
    }

    /// <summary>
    /// The member's coupons of the member details (held in no part; written from CustomerDetailsViewModel and
    /// CustomerPanelDetailsViewModel: Init with the member's coupons and the sale, CustomerCouponCount, IsSelected for the
    /// tab shown first; CustomerDetailView1 checks a coupon row on and off).
    /// </summary>
    public class CustomerCouponSelectorViewModel : Bindable
    {
        private readonly ObservableCollection<CustomerCouponViewModel> _coupons = new ObservableCollection<CustomerCouponViewModel>();
        private int _customerCouponCount;
        private bool _isSelected;

        public CustomerCouponSelectorViewModel()
        {
            CustomerCoupons = new ReadOnlyObservableCollection<CustomerCouponViewModel>(_coupons);
        }

        public ReadOnlyObservableCollection<CustomerCouponViewModel> CustomerCoupons { get; private set; }

        public int CustomerCouponCount
        {
            get { return _customerCouponCount; }
            set { RaiseNotifyPropertyChanged(ref _customerCouponCount, value, "CustomerCouponCount"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { RaiseNotifyPropertyChanged(ref _isSelected, value, "IsSelected"); }
        }

        internal void Init(IEnumerable<CouponDto> coupons, IShoppingcart shoppingcart)
        {
            _coupons.Clear();
            foreach (var coupon in coupons ?? Enumerable.Empty<CouponDto>())
            {
                _coupons.Add(new CustomerCouponViewModel(coupon, shoppingcart));
            }
            CustomerCouponCount = _coupons.Count;
        }
    }

    /// <summary>
    /// One coupon of the member (CustomerDetailView1's check box): checked, the coupon is used on the sale; unchecked, it is
    /// taken off again by its code.
    /// </summary>
    public class CustomerCouponViewModel : Bindable
    {
        private readonly IShoppingcart _shoppingcart;
        private bool _isSelected;

        public CustomerCouponViewModel(CouponDto coupon, IShoppingcart shoppingcart)
        {
            Coupon = coupon;
            _shoppingcart = shoppingcart;
        }

        public CouponDto Coupon { get; private set; }

        public string Name => Coupon?.Name;

        public string Code => Coupon?.Code;

        public System.DateTime? EndTime => Coupon?.EndTime;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { RaiseNotifyPropertyChanged(ref _isSelected, value, "IsSelected"); }
        }

        public bool OnSelect(out string msg)
        {
            msg = string.Empty;
            if (_shoppingcart == null || Coupon == null)
            {
                msg = "请先开单".Localize();
                return false;
            }
            var coupon = new PromotionCoupon { Uid = Coupon.CouponUId, Code = Coupon.Code, Name = Coupon.Name, StartDate = Coupon.BeginTime, EndDate = Coupon.EndTime, Enable = 1 };
            if (!_shoppingcart.UsedPromotionCoupon(coupon, ShoppingcartCheckoutMode.NORMAL, out msg))
            {
                IsSelected = false;
                return false;
            }
            IsSelected = true;
            return true;
        }

        public bool OnUnselect(out string msg)
        {
            msg = string.Empty;
            if (_shoppingcart == null || Coupon == null)
            {
                return false;
            }
            if (!_shoppingcart.UnusedPromotionCoupon(Coupon.Code, ShoppingcartCheckoutMode.NORMAL, out msg))
            {
                return false;
            }
            IsSelected = false;
            return true;
        }
    }

    /// <summary>
    /// The member's babies of the member details (held in no part; written from CustomerDetailsViewModel, which Inits it
    /// with the attached info's customerBabies), like the pet and kinship panels beside it.
    /// </summary>
    public class CustomerBabySelectorViewModel : Bindable
    {
        private readonly ObservableCollection<CustomerBaby> _babies = new ObservableCollection<CustomerBaby>();

        public CustomerBabySelectorViewModel()
        {
            CustomerBabies = new ReadOnlyObservableCollection<CustomerBaby>(_babies);
        }

        public ReadOnlyObservableCollection<CustomerBaby> CustomerBabies { get; private set; }

        internal void Init(List<CustomerBaby> customerBabies)
        {
            _babies.Clear();
            foreach (var baby in customerBabies ?? new List<CustomerBaby>())
            {
                _babies.Add(baby);
            }
        }
    }

    /// <summary>
    /// The member's level of the member details (held in no part; written from CustomerDetailsViewModel, which Inits it
    /// with the member's category and discount).
    /// </summary>
    public class CustomerCategoryViewModel : Bindable
    {
        private CustomerCategory _category;
        private decimal _discount;

        public CustomerCategory Category
        {
            get { return _category; }
            private set { RaiseNotifyPropertyChanged(ref _category, value, "Category"); }
        }

        public string Name => string.IsNullOrEmpty(Category?.name) ? "无".Localize() : Category.name;

        public decimal Discount
        {
            get { return _discount; }
            private set { RaiseNotifyPropertyChanged(ref _discount, value, "Discount"); }
        }

        internal void Init(CustomerCategory category, decimal discount)
        {
            Category = category;
            Discount = discount;
            RaiseNotifyPropertyChanged("Name");
        }
    }

    /// <summary>
    /// The member details' own switch (held in no part; written from CustomerDetailsViewModel, which keeps one): whether the
    /// member's sensitive fields are shown masked (user config DisableShowBaseCustomerInfo), as the member list masks them.
    /// </summary>
    public class CustomerDetailSettingViewModel : Bindable
    {
        private readonly IUserConfigRepository _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

        public bool IsHideBaseCustomerInfo => _userConfigRepository?.EqualsValue(UserConfigKeys.DisableShowBaseCustomerInfo, "1") == true;
    }
}
