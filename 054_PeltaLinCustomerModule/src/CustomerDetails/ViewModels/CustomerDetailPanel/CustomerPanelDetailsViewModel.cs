/*
 * Shows one customer in the customer detail panel and handles selecting or unselecting that
 * customer for the sale. Init copies a Customer into bindable fields, masking name and phone when
 * the user config asks for it. LoadAttachedInfoResult and InitByAttachedInfoResult fetch and merge
 * the customer's attached info, then feed the pass-product, statistics, coupon and shopping-card
 * child view models on the UI thread. Selection calls go through the optional action handler, and
 * IsSelected changes only after the handler agrees.
 */
namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels.CustomerDetailPanel
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Helpers;
    using PeltaLin.Infrastructure.TraceLog.Services;
    using PeltaLin.UIKit;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CustomerPanelDetailsViewModel : Bindable
    {
        private readonly ICustomerServices customerService;

        /// <summary>
        /// Only passed to the trace logger when the customer is selected or unselected, so both log
        /// entries share the panel's trace id.
        /// </summary>
        private long _traceId;
        /// <summary>
        /// May be null; every use checks it first, so the panel still works without a handler.
        /// </summary>
        private ICustomerPanelSelectorActionHander customerSelectorActionHander;

        /// <summary>
        /// Held only so that Init and the child selectors can get the same cart again after a
        /// reload or reinit.
        /// </summary>
        private IShoppingcart _shoppingcart;

        private Customer _customer;

        private string _cardNo;

        private string _customerName;

        private string _customerTel;

        private string _remark;

        private string _address;

        private int _sex;

        private decimal _customerBalance;

        private decimal _customerPoint;

        private bool _enableCredit;

        /// <summary>
        /// Set to true only after a service query in LoadAttachedInfoResult succeeds; nothing here
        /// sets it back to false.
        /// </summary>
        private bool _isLoaded;
        public bool IsLoaded { get { return _isLoaded; } }

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set { RaiseNotifyPropertyChanged(ref isSelected, value, "IsSelected"); }
        }

        public Customer Customer
        {
            get { return _customer; }
        }

        private string _defualtavatar;
        public string DefualtAvatar
        {
            get
            {
                return this._defualtavatar;
            }
            set
            {
                this._defualtavatar = value;
            }
        }

        /// <summary>
        /// Gets the service from the container on every read. The value is not refreshed by Init,
        /// so a binding sees a change only when it reads the property again.
        /// </summary>
        public string MemberBirthdayIcon
        {
            get
            {
                ICustomerServices service = ObjectsContainer.GetObject<ICustomerServices>();
                return service.IsMemberBirthday(this._customer) ? "pack://application:,,,/PeltaLin.Resources;;component/Images/Customer/birthday1.png" : "";
            }
        }

        /// <summary>
        /// Backing store for Avatar; its private setter raises the notification on every set, even
        /// when the value is unchanged.
        /// </summary>
        private string _avatar { get; set; }

        public string Avatar
        {
            get { return _avatar; }
            private set { _avatar = value; RaiseNotifyPropertyChanged("Avatar"); }
        }

        public long CustomerUId { get; private set; }

        public string CardNo
        {
            get { return _cardNo; }
            set
            {
                RaiseNotifyPropertyChanged(ref _cardNo, value, "CardNo");
            }
        }
        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                RaiseNotifyPropertyChanged(ref _customerName, value, "CustomerName");
            }
        }
        public string CustomerTel
        {
            get { return _customerTel; }
            set
            {
                RaiseNotifyPropertyChanged(ref _customerTel, value, "CustomerTel");
            }
        }
        public string Address
        {
            get { return _address; }
            set
            {
                RaiseNotifyPropertyChanged(ref _address, value, "Address");
            }
        }
        public string Remark
        {
            get { return _remark; }
            set
            {
                RaiseNotifyPropertyChanged(ref _remark, value, "Remark");
            }
        }
        public int Sex
        {
            get { return _sex; }
            set
            {
                RaiseNotifyPropertyChanged(ref _sex, value, "Sex");
            }
        }
        public decimal CustomerBalance
        {
            get { return _customerBalance; }
            set
            {
                RaiseNotifyPropertyChanged(ref _customerBalance, value, "CustomerBalance");
            }
        }
        public decimal CustomerPoint
        {
            get { return _customerPoint; }
            set
            {
                RaiseNotifyPropertyChanged(ref _customerPoint, value, "CustomerPoint");
            }
        }
        public bool EnableCredit
        {
            get { return _enableCredit; }
            set
            {
                RaiseNotifyPropertyChanged(ref _enableCredit, value, "EnableCredit");
            }
        }

        public CustomerCunsumeStatisticsViewModel CustomerCunsumeStatisticsViewModel { get; private set; }

        public CustomerPassProductSelectorViewModel CustomerPassProductSelectorViewModel { get; private set; }

        public CustomerCouponSelectorViewModel CustomerCouponSelectorViewModel { get; private set; }

        public CustomerShoppingcartSelectorViewModel CustomerShoppingcartSelectorViewModel { get; private set; }

        /// <summary>
        /// The four child selector view models are created once here and are only reinitialized
        /// later, so bindings to them stay valid across Init calls.
        /// </summary>
        public CustomerPanelDetailsViewModel(ICustomerPanelSelectorActionHander customerSelectorActionHander, long traceId)
        {
            this.customerSelectorActionHander = customerSelectorActionHander;
            this.customerService = InstanceFactory.Current.GetInstance<ICustomerServices>();

            this.CustomerCunsumeStatisticsViewModel = new CustomerCunsumeStatisticsViewModel();
            this.CustomerPassProductSelectorViewModel = new CustomerPassProductSelectorViewModel();
            this.CustomerCouponSelectorViewModel = new CustomerCouponSelectorViewModel();
            this.CustomerShoppingcartSelectorViewModel = new CustomerShoppingcartSelectorViewModel();
            this._traceId = traceId;
        }

        /// <summary>
        /// Can be called again for a new or reloaded customer; each setter raises a change only
        /// through RaiseNotifyPropertyChanged.
        /// </summary>
        public void Init(Customer customer, IShoppingcart shoppingcart)
        {
            this._customer = customer;
            this._shoppingcart = shoppingcart;

            this.CustomerUId = customer.UId;
            this.CardNo = customer.Number;
            // The masking applies only when the config value equals "1". The name is masked only
            // when it is exactly 11 characters long, with the same helper arguments as the phone;
            // any other name is shown as is.
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.DisableShowBaseCustomerInfo, "1"))
            {
                this.CustomerName = customer.Name != null && customer.Name.Length == 11 ? HideInfoHelper.HideSensitiveInfo(customer.Name, 3, 4, false) : customer.Name;
                this.CustomerTel = HideInfoHelper.HideSensitiveInfo(customer.Tel, 3, 4, false);
            }
            else
            {
                this.CustomerName = customer.Name;
                this.CustomerTel = customer.Tel;
            }
            this.Address = customer.Address;
            this.Remark = customer.Remarks;

            // A customer with no sex value is shown as 1.
            this.Sex = customer.sex.GetValueOrDefault(1);
            this.CustomerBalance = customer.Money;
            this.CustomerPoint = customer.Point;

            // Credit is enabled only when Credit is exactly 1; any other value, such as 2, turns
            // it off.
            this.EnableCredit = customer.Credit == 1L;
            // A customer with a photo gets the remote image base combined with PhotoPath; one
            // without a photo gets the bundled default avatar.
            if (!string.IsNullOrEmpty(customer.PhotoPath))
            {
                Avatar = PathHelper.Combine("https://images.shop.example/", customer.PhotoPath);
            }
            else
            {
                Avatar = "pack://application:,,,/PeltaLin.Resources;;component/Images/UserDefaultAvatar.png";
            }
            DefualtAvatar = @"pack://application:,,,/PeltaLin.Resources;;component/Images/UserDefaultAvatar.png";
            // Attached info already on the customer is applied at once, so a reload keeps the
            // child selectors filled without a new query.
            if (customer.AttachedInfoResult != null)
            {
                this.InitByAttachedInfoResult(customer.AttachedInfoResult);
            }
        }

        /// <summary>
        /// Returns true with no query when there is no customer or its UId is 0. On a failed query
        /// it returns false with the service's message and leaves the current data as it was.
        /// </summary>
        public bool ReloadCustomer(out string msg)
        {
            Customer newCustomer;
            if (this._customer == null || this._customer.UId == 0L)
            {
                msg = string.Empty;
                return true;
            }
            if (!this.customerService.QueryCustomerByUid(this._customer.UId, 0, out newCustomer, out msg))
            {
                return false;
            }

            // The fresh record has no attached info of its own, so the old one is carried over
            // before Init applies it.
            newCustomer.AttachedInfoResult = this._customer.AttachedInfoResult;
            this.Init(newCustomer, _shoppingcart);
            return true;
        }

        /// <summary>
        /// Customer.Current is read after the handler's OpenDetail returns, so the panel follows
        /// whatever customer the detail view left current. If there is none, the panel unselects
        /// and ignores the handler's message. Otherwise it reinitializes from that customer and
        /// marks itself selected.
        /// </summary>
        public void OpenDetail()
        {
            if (customerSelectorActionHander != null)
            {
                customerSelectorActionHander.OpenDetail(_customer);
            }
            var cc = Customer.Current;
            if (cc == null || cc.UId == 0)
            {
                IsSelected = false;
                string msg = "";
                if (customerSelectorActionHander != null)
                {
                    customerSelectorActionHander.UnSelectCustomer(out msg);
                }
            }
            else
            {  
                Init(cc,_shoppingcart);
                IsSelected = true;
            }
        }

        /// <summary>
        /// 加载客户附加信息，在需要的时候才进行加载，即客户有相关权益
        /// </summary>
        public bool LoadAttachedInfoResult(out string msg)
        {
            msg = string.Empty;

            // Baby info is asked for only in the MotherAndBaby version and pet info only in the
            // Pet version. Kinship needs both MotherAndBaby and the Portuguese second version.
            var countBaby = PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby ? 1 : 0;
           
            var countPet = PosClientContext.IndustryVersion == IndustryVersion.Pet ? 1 : 0;
           
            var countKinship = PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Portuguese ? 1 : 0;

            // The consumption count covers the 30 days up to now, for example from the 1st to the
            // 31st of a month.
            var countConsumeTimesEndTime = System.DateTime.Now;
            var countConsumeTimesStartTime = countConsumeTimesEndTime.AddDays(-30);

            var request = new QueryAttachedInfoRequestModel
            {
                customerUid = this.CustomerUId,
                needCashCouponCode = 0,
                needCouponCode = 1,
                needCustomerBaby = countBaby,
                needCustomerDiscountTime = 1,
                needCustomerKinship = countKinship,
                needCustomerPet = countPet,
                needCustomerPirvilegeCard = 1,
                needCustomerTag = 1,
                needPassProduct = 1,
                needShoppingCard = 1,
                needPrepaidCards = 1,
                needFllowupGuiders = 1,
                needDistributerInfo = 1,

                countConsumeTimesStartTime = countConsumeTimesStartTime,
                countConsumeTimesEndTime = countConsumeTimesEndTime
            };

            // The request is checked against the info already attached to the customer. When
            // NeedRequest reports nothing to fetch, the method returns true without calling the
            // service and leaves IsLoaded unchanged.
            request.CheckNeedLoadAttachedInfos(this._customer.AttachedInfoResult);
            if (!request.NeedRequest())
            {
                return true;
            }
            CustomerAttachedInfo customerAttachedInfo;
            if (!this.customerService.QueryAttachedInfo(request, out customerAttachedInfo, out msg))
            {
                return false;
            }
            InitByAttachedInfoResult(customerAttachedInfo);
            _isLoaded = true;
            return true;
        }

        /// <summary>
        /// Does nothing without info or a customer. Otherwise the old info is appended into the new
        /// object, which then replaces it on the customer, and the service refreshes the customer
        /// from it.
        /// </summary>
        public void InitByAttachedInfoResult(CustomerAttachedInfo customerAttachedInfo)
        {
            if (customerAttachedInfo == null || this._customer == null)
            {
                return;
            }

            customerAttachedInfo.Append(this._customer.AttachedInfoResult);
            this._customer.AttachedInfoResult = customerAttachedInfo;

            customerService.RefreshAttachedInfo(this._customer);

            // The child view models are updated through BeginInvoke, so the UI update may run
            // after this method has returned.
            PeltalinApplication.BeginInvoke(new Action(() =>
            {
                this.CustomerPassProductSelectorViewModel.Init(customerAttachedInfo.customerPassProducts, this.CustomerUId,this._shoppingcart);
                this.CustomerCunsumeStatisticsViewModel.Init(customerAttachedInfo.cunsumeStatistics, null);
                // Coupons and shopping cards are read from the customer after RefreshAttachedInfo,
                // while pass products and statistics come straight from the attached info.
                this.CustomerCouponSelectorViewModel.Init(this._customer.CustomerCoupons, _shoppingcart);
                this.CustomerShoppingcartSelectorViewModel.Init(this._customer.ShoppingCards);

                // Picks the default tab in order: pass products, then shopping cards, then
                // coupons. If all three counts are 0, no tab is selected, and none is deselected.
                if (this.CustomerPassProductSelectorViewModel.CustomerPassProductCount > 0)
                {
                    this.CustomerPassProductSelectorViewModel.IsSelected = true;
                }
                else if (this.CustomerShoppingcartSelectorViewModel.CustomerShoppingcardCount > 0)
                {
                    this.CustomerShoppingcartSelectorViewModel.IsSelected = true;
                }
                else if (this.CustomerCouponSelectorViewModel.CustomerCouponCount > 0)
                {
                    this.CustomerCouponSelectorViewModel.IsSelected = true;
                }
            }));
        }

        /// <summary>
        /// 将客户信息面板中选中的客户移除
        /// 先强取消客户，再取消客户面板中客户
        /// </summary>
        public bool OnUnselectCustomer(out string msg)
        {
            // The log entry is written before the handler runs, so it is recorded even when the
            // unselect then fails.
            TraceLoggerForCustomerExtensions.CustomerUnselected(PeltaLin.Infrastructure.TraceLog.Services.TraceLogger.Current, this._traceId, this._customer, "取消会员");

            if (this.customerSelectorActionHander != null)
            {
                // On failure IsSelected stays as it was and msg carries the handler's reason.
                if (!this.customerSelectorActionHander.UnSelectCustomer(out msg))
                {
                    return false;
                }
            }

            this.IsSelected = false;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 选中客户，先取消其他客户，再选中该客户
        /// </summary>
        public bool OnSelectCustomer(out string msg)
        {
            // Cleared first, so a failed ChangeCustomer leaves this panel unselected.
            this.IsSelected = false;

            if (this.customerSelectorActionHander != null)
            {
                if (!this.customerSelectorActionHander.ChangeCustomer(this._customer, out msg))
                {
                    return false;
                }
            }

            // Runs after ChangeCustomer, so Customer.Current is whatever that call left. The
            // null-conditional call skips it when there is no handler.
            customerSelectorActionHander?.OnCustomerChanged(Customer.Current, this._customer);

            TraceLoggerForCustomerExtensions.CustomerSelected(PeltaLin.Infrastructure.TraceLog.Services.TraceLogger.Current, this._traceId, this._customer, "选中会员");

            this.IsSelected = true;

            msg = string.Empty;
            return true;
        }
    }
}
