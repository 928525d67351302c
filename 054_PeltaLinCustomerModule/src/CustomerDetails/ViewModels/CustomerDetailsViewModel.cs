/*
 * Backs a customer detail screen: Init copies one Customer into bindable properties, and
 * LoadCustomer fetches a customer by uid behind a loading window before handing it to Init.
 * Attached data, either already on the customer or fetched by LoadAttachedInfoResult, goes through
 * InitByAttachedInfoResult, which merges it into CurrentCustomer and passes each part to a child
 * view model created once in the constructor. CurrentCustomer and CustomerUId are the shared state
 * that the attached-info request, the refund and the point exchange all read, so Init must run
 * before them. Edit permission is worked out into CanEditCustomer at construction and again
 * whenever IsReadOnly is set. The refund path queries a suggested amount, confirms it in a
 * three-button dialog, optionally picks a guider, stores a negative recharge locally, submits it
 * remotely and prints a receipt.
 */
using PeltaLin.CustomerModule.CustomerRecharge.Printer;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.CustomerModule.CustomerSelector.ViewModels;
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using PeltaLin.Infrastructure.Helpers;
using System.ComponentModel;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerDetailsViewModel : Bindable
    {
        /// <summary>
        /// Resolved once in the constructor and reused by every load, refresh and refund call.
        /// </summary>
        private readonly ICustomerServices customerService;
        private readonly ICashierServices cashierServices;
        private readonly IUserConfigRepository userConfigRepository;
        /// <summary>
        /// Passed to the pass-product and coupon child view models on every attached-info refresh.
        /// </summary>
        private IShoppingcart _shoppingcart;
        private readonly IMessageController messageController;

        /// <summary>
        /// The Customer last given to Init; Init(null) sets it back to null while leaving the bound
        /// display properties holding the previous customer's values.
        /// </summary>
        public Customer CurrentCustomer { get; private set; }
        public bool IsSelectedCustomer { get; set; }

        /// <summary>
        /// The child view models are created here and kept for the object's lifetime; later loads
        /// re-initialise them rather than replacing them.
        /// </summary>
        public CustomerDetailsViewModel()
        {
            this.CustomerTagSelectorViewModel = new CustomerTagSelectorViewModel();
            this.CustomerPrepaidSelectorViewModel = new CustomerPrepaidSelectorViewModel();
            this.CustomerShoppingcartSelectorViewModel = new CustomerShoppingcartSelectorViewModel();
            this.CustomerPassProductSelectorViewModel = new CustomerPassProductSelectorViewModel();
            this.CustomerCouponSelectorViewModel = new CustomerCouponSelectorViewModel();
            this.CustomerPetSelectorViewModel = new CustomerPetSelectorViewModel();
            this.CustomerBabySelectorViewModel = new CustomerBabySelectorViewModel();
            this.CustomerKinshipSelectorViewModel = new CustomerKinshipSelectorViewModel();
            this.CustomerPrivilegeCardSelectorViewModel = new CustomerPrivilegeCardSelectorViewModel();
            this.CustomerDistributerViewModel = new CustomerDistributerViewModel();
            this.CustomerCunsumeStatisticsViewModel = new CustomerCunsumeStatisticsViewModel();
            this.CustomerLevelDiscountLimitTimesViewModel = new CustomerLevelDiscountLimitTimesViewModel();
            this.CustomerCategoryViewModel = new CustomerCategoryViewModel();
            this.CustomerFllowupGuiderSelectorViewModel = new CustomerFllowupGuiderSelectorViewModel();
            this.CustomerDetailSettingViewModel = new CustomerDetailSettingViewModel();
            this.customerService = InstanceFactory.Current.GetInstance<ICustomerServices>();
            this.cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
            this.messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            this.userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            // Must come after the services above are resolved, because CheckCanEditCustomer reads
            // userConfigRepository and cashierServices; IsReadOnly is still false at this point.
            RefreshCanEditCustomer();
        }

        /// <summary>
        /// Copies the customer into the bound properties, then initialises the category view model
        /// and, if present, the attached info; a null customer only clears CurrentCustomer.
        /// </summary>
        public void Init(Customer customer)
        {
            // When a customer is replaced, for example by a reload after point exchange, the
            // card-reader flags of the previous object are carried over so the new object keeps
            // track of how the customer was identified.
            if (CurrentCustomer != null && customer != null)
            {
                customer.IcCardRead = CurrentCustomer.IcCardRead;
                customer.isFromCardReader = CurrentCustomer.isFromCardReader;
            }            
            CurrentCustomer = customer;
            if (customer == null)
            {
                return;
            }
            CustomerUId = customer.UId;
            CardNo = customer.Number;
            CustomerName = customer.Name;
            CustomerTel = customer.Tel;
            Address = customer.Address;
            this.Remark = customer.Remarks;
            Sex = customer.sex;
            CustomerBalance = customer.Money;
            CustomerPoint = customer.Point;
            // Only a Credit value of exactly 1 enables credit; 0 or any other number disables it.
            // The EnableCredit setter also refreshes IsRepayment.
            EnableCredit = customer.Credit == 1;
            CustomerBirthday = customer.Birthday;
            ExpiryDate = customer.ExpiryDate;
            this.CreatedDate = customer.CreatedDate;
            this.IsPayMember = customer.isPayMember == 1;
            CreateUserCompany = customer.CreateUserCompany;
            // A non-empty photo path is joined onto the remote image base; an empty or null one
            // falls back to the default picture packaged with this module.
            if (!string.IsNullOrEmpty(customer.PhotoPath))
            {
                this.PhotoPath = PathHelper.Combine("https://img.example/", customer.PhotoPath);
            }
            else
            {
                this.PhotoPath = "pack://application:,,,/PeltaLin.CustomerModule;component/Images/user-pic.png";
            }
            this.CustomerCategoryViewModel.Init(customer.CustomerCategory, customer.Discount);
            // Only the Leisure industry shows prepaid cards and checks the birthday. Init sets
            // IsShowPrepaidCard to true but never back to false, and IsMemberBirthday keeps its
            // earlier value for other industries.
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                IsShowPrepaidCard = true;
                CheckMemberBirthday(customer);
            }
            // The attached info already on the customer is pushed into the child view models here,
            // so a customer loaded with attached data needs no separate LoadAttachedInfoResult
            // call.
            if (customer.AttachedInfoResult != null)
            {
                this.InitByAttachedInfoResult(customer.AttachedInfoResult);
            }
        }

        /// <summary>
        /// Delegates the birthday test to the customer service; a null customer gives false without
        /// calling it.
        /// </summary>
        private void CheckMemberBirthday(Customer customer)
        {
            if (customer == null)
            {
                IsMemberBirthday = false;
                return;
            }
            var customerService = InstanceFactory.Current.GetInstance<ICustomerServices>();
            IsMemberBirthday = customerService.IsMemberBirthday(customer);
        }

        /// <summary>
        /// Returns false straight away for uid 0 without a request. Otherwise the query runs inside
        /// the loading window and, on success, goes through Init, which replaces CurrentCustomer.
        /// </summary>
        public bool LoadCustomer(long customerUid)
        {
            if (customerUid == 0L)
            {
                return false;
            }
            // The lambda's bool comes back through LoadingWindow; the check below counts only an
            // explicit true as success, so false or null both give false.
            var result = messageController.LoadingWindow(LocalizeExtensions.Localize("系统正在获取会员详情信息，请稍后...", "PeltaLin.CustomerModule"), () =>
            {
                CustomerFullInfoResult result1 = this.customerService.QueryCustomerByUid(customerUid, 1);
                // A null response or a response without data stops here, before Init, so the
                // current customer stays unchanged.
                if (result1 == null || result1.data == null)
                {
                    LocalizeExtensions.Localize("获取会员详情信息失败！", "PeltaLin.CustomerModule");
                    return false;
                }
                this.Init(result1.data);
                return true;
            });
            if (result == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one attached-info request for CustomerUId, skips the call when nothing needs
        /// fetching, and otherwise merges the result through InitByAttachedInfoResult. On service
        /// failure it returns false with the service's message in msg.
        /// </summary>
        public bool LoadAttachedInfoResult(bool isNeedRefresh, out string msg)
        {
            msg = string.Empty;
            // Industry flags select the optional parts. Example: MotherAndBaby with the
            // BabyTopSilver second version gives baby 1, pet 0, kinship 1, follow-up guiders 1;
            // Pet gives baby 0, pet 1, kinship 0, follow-up guiders 0.
            int iNeedCustomerBaby = PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby ? 1 : 0;
            int iNeedCustomerPet = PosClientContext.IndustryVersion == IndustryVersion.Pet ? 1 : 0;
            int iNeedCustomerKinship = PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.BabyTopSilver ? 1 : 0;
            int iNeedFllowupGuiders = PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby || PosClientContext.IndustryVersion == IndustryVersion.Mei || PosClientContext.IndustryVersion == IndustryVersion.Medical ? 1 : 0;
            // The consumption-count window is the 30 days ending now. Both ends come from one
            // DateTime.Now read, so the span is exactly 30 days.
            DateTime testTime = DateTime.Now;
            var startTime = testTime.AddDays(-30);
            QueryAttachedInfoRequestModel requestObj = new QueryAttachedInfoRequestModel()
            {
                customerUid = CustomerUId,

                needCashCouponCode = 0,
                needCouponCode = 1,
                needCustomerBaby = iNeedCustomerBaby,
                needCustomerDiscountTime = 1,
                needCustomerKinship = iNeedCustomerKinship,
                needCustomerPet = iNeedCustomerPet,
                needCustomerPirvilegeCard = 1,
                needCustomerTag = 1,
                needPassProduct = 1,
                needShoppingCard = 1,
                needPrepaidCards = 1,
                needFllowupGuiders = iNeedFllowupGuiders,
                needDistributerInfo = 1,
                needThisMonthTicketAmount = 1, 
                countConsumeTimesStartTime =startTime,
                countConsumeTimesEndTime = testTime
            };
            // Without a forced refresh, the request is checked against the attached info
            // CurrentCustomer already holds; this dereferences CurrentCustomer, so Init must have
            // received a non-null customer first.
            if (!isNeedRefresh)
            {
                requestObj.CheckNeedLoadAttachedInfos(this.CurrentCustomer.AttachedInfoResult);
            }
            // When the request reports nothing to fetch, this returns true with an empty msg and
            // makes no service call.
            if (!requestObj.NeedRequest())
            {
                return true;
            }

            CustomerAttachedInfo resultObj;
            if (!this.customerService.QueryAttachedInfo(requestObj, out resultObj, out msg))
            {
                return false;
            }
            this.InitByAttachedInfoResult(resultObj);
            return true;
        }

        /// <summary>
        /// Does nothing if either the new info or CurrentCustomer is null. Otherwise the customer's
        /// previous attached info is appended into the new object, the result replaces it on the
        /// customer, the service refreshes the customer from it, and each child view model is
        /// re-initialised.
        /// </summary>
        public void InitByAttachedInfoResult(CustomerAttachedInfo customerAttachedInfo)
        {
            var customer = this.CurrentCustomer;
            if (customerAttachedInfo == null || customer == null)
            {
                return;
            }

            // Appending the old info before the swap keeps parts that this request did not ask
            // for, such as ones skipped by CheckNeedLoadAttachedInfos.
            customerAttachedInfo.Append(customer.AttachedInfoResult);
            customer.AttachedInfoResult = customerAttachedInfo;
            customerService.RefreshAttachedInfo(customer);            
            this.CustomerTagSelectorViewModel.InitSelectedItems(customerAttachedInfo.customerTags);
            this.CustomerPrepaidSelectorViewModel.Init(customerAttachedInfo.prepaidCards);
            // Shopping cards and coupons are read from the customer after RefreshAttachedInfo has
            // run on it, not from customerAttachedInfo directly.
            this.CustomerShoppingcartSelectorViewModel.Init(customer.ShoppingCards);
            this.CustomerPassProductSelectorViewModel.Init(customerAttachedInfo.customerPassProducts, CustomerUId, this._shoppingcart);
            this.CustomerCouponSelectorViewModel.Init(customer.CustomerCoupons, this._shoppingcart);
            this.CustomerBabySelectorViewModel.Init(customerAttachedInfo.customerBabies);
            this.CustomerPetSelectorViewModel.Init(customerAttachedInfo.customerPets);
            this.CustomerKinshipSelectorViewModel.Init(customerAttachedInfo.customerKinships);
            this.CustomerPrivilegeCardSelectorViewModel.Init(customerAttachedInfo.privilegeCards);
            this.CustomerDistributerViewModel.Init(customerAttachedInfo.distributerInfo);
            this.CustomerCunsumeStatisticsViewModel.Init(customerAttachedInfo.cunsumeStatistics,customer);
            this.CustomerLevelDiscountLimitTimesViewModel.Init(customerAttachedInfo.customerDistimeTime);
            this.CustomerFllowupGuiderSelectorViewModel.Init(customerAttachedInfo.fllowupGuiders);
        }

        #region 基础属性

        /// <summary>
        /// Set only by Init; it is the key for the attached-info request and for the pass-product
        /// view model.
        /// </summary>
        public long CustomerUId { get; private set; }

        private bool _isReadOnly;

        /// <summary>
        /// 是否只读模式，只读模式下不允许编辑会员
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Setting this re-evaluates CanEditCustomer at once, so switching to read-only
            // disables editing in the bound UI.
            set
            {
                RaiseNotifyPropertyChanged(ref _isReadOnly, value, nameof(IsReadOnly));
                RefreshCanEditCustomer();
            }
        }

        private bool _canEditCustomer;
        /// <summary>
        /// 能否编辑会员
        /// </summary>
        public bool CanEditCustomer
        {
            get { return _canEditCustomer; }
            private set
            {
                RaiseNotifyPropertyChanged(ref _canEditCustomer, value, nameof(CanEditCustomer));
            }
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, which decides the
        /// message: read-only mode first, then the back-office setting, then the cashier's
        /// customer-operation permission. All three must pass for true.
        /// </summary>
        public bool CheckCanEditCustomer(out string msg)
        {
            msg = string.Empty;
            if (this.IsReadOnly)
            {
                msg = LocalizeExtensions.Localize("当前模式下不支持编辑会员信息！", "PeltaLin.CustomerModule");
                return false;
            }
            // True when the back-office setting equals "0", and that value blocks editing.
            var canUserEditCustomer = userConfigRepository.EqualsValue(UserConfigKeys.IsAllowUserEditCustomerInfo, "0");
            if (canUserEditCustomer)
            {
                msg = LocalizeExtensions.Localize("后台设置不允许编辑会员信息！", "PeltaLin.CustomerModule");
                return false;
            }
            // A cashier service that did not resolve is treated the same as a missing permission.
            if (cashierServices == null ||
                !this.cashierServices.Authentication(CashierAuthKey.OperateCustomer, false))
            {
                msg = LocalizeExtensions.Localize("您没有编辑会员信息的权限！\n如需此权限,请登陆后台-员工-收银员资料-编辑,在会员操作权限下勾选【编辑会员】权限", "PeltaLin.CustomerModule");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Caches the result of CheckCanEditCustomer for binding. It is recomputed only in the
        /// constructor and when IsReadOnly is set, so later configuration or permission changes
        /// show up only after one of those.
        /// </summary>
        private void RefreshCanEditCustomer()
        {
            try
            {
                string msg;
                CanEditCustomer = CheckCanEditCustomer(out msg);
            }
            catch (Exception ex)
            {
                // 配置获取异常，置为不可用状态
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                CanEditCustomer = false;
            }
        }

        private string _cardNo;
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardNo
        {
            get { return _cardNo; }
            set { RaiseNotifyPropertyChanged(ref _cardNo, value, nameof(CardNo)); }
        }

        private string _customerName;
        /// <summary>
        /// 姓名
        /// </summary>
        public string CustomerName
        {
            get { return _customerName; }
            set { RaiseNotifyPropertyChanged(ref _customerName, value, nameof(CustomerName)); }
        }

        private string _customerTel;
        /// <summary>
        /// 会员电话
        /// </summary>
        public string CustomerTel
        {
            get { return _customerTel; }
            set { RaiseNotifyPropertyChanged(ref _customerTel, value, nameof(CustomerTel)); }
        }

        private string _address;
        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return _address; }
            set { RaiseNotifyPropertyChanged(ref _address, value, nameof(Address)); }
        }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { RaiseNotifyPropertyChanged(ref _remark, value, nameof(Remark)); }
        }

        private Nullable<int> _sex;
        /// <summary>
        /// 性别
        /// </summary>
        public Nullable<int> Sex
        {
            get { return _sex; }
            set { RaiseNotifyPropertyChanged(ref _sex, value, nameof(Sex)); }
        }

        private decimal _customerBalance;
        /// <summary>
        /// 会员余额
        /// </summary>
        public decimal CustomerBalance
        {
            get { return _customerBalance; }
            set
            {
                // IsRepayment is derived from this balance, so it is raised here as well.
                RaiseNotifyPropertyChanged(ref _customerBalance, value, nameof(CustomerBalance));
                RaiseNotifyPropertyChanged(nameof(IsRepayment));
            }
        }

        private decimal _customerPoint;
        /// <summary>
        /// 积分
        /// </summary>
        public decimal CustomerPoint
        {
            get { return _customerPoint; }
            set { RaiseNotifyPropertyChanged(ref _customerPoint, value, nameof(CustomerPoint)); }
        }

        private bool _enableCredit;
        /// <summary>
        /// 允许欠账
        /// </summary>
        public bool EnableCredit
        {
            get { return _enableCredit; }
            set
            {
                RaiseNotifyPropertyChanged(ref _enableCredit, value, nameof(EnableCredit));
                RaiseNotifyPropertyChanged(nameof(IsRepayment));
            }
        }

        /// <summary>
        /// 是否为储值还款，如果账户欠款且允许欠账且可选金额小于0
        /// </summary>
        public bool IsRepayment
        {
            // Example: a balance of -20 with credit enabled gives true; -20 without credit, or 0
            // with credit, gives false.
            get { return EnableCredit && CustomerBalance < 0m; }

        }

        /// <summary>
        /// 是否开启退卡功能
        /// </summary>
        public bool IsCardRefund
        {
            get
            {
                // Worked out on each read, with no change notification of its own. A repayment
                // case always hides card refund, whatever the setting is.
                return !IsRepayment && this.userConfigRepository.EqualsValue(UserConfigKeys.EnableSysRefundBalancePolicy, "1");
            }
        }

        private string _photoPath;
        /// <summary>
        /// 头像地址
        /// </summary>
        public string PhotoPath
        {
            get { return _photoPath; }
            set { RaiseNotifyPropertyChanged(ref _photoPath, value, nameof(PhotoPath)); }
        }

        private string _createUserCompany;
        /// <summary>
        /// 账号所属公司
        /// </summary>
        public string CreateUserCompany
        {
            get { return _createUserCompany; }
            set { RaiseNotifyPropertyChanged(ref _createUserCompany, value, nameof(CreateUserCompany)); }
        }

        private Nullable<DateTime> _customerBirthday;
        /// <summary>
        /// 生日
        /// </summary>
        public Nullable<DateTime> CustomerBirthday
        {
            get { return _customerBirthday; }
            set { RaiseNotifyPropertyChanged(ref _customerBirthday, value, nameof(CustomerBirthday)); }
        }

        private Nullable<DateTime> _expiryDate;
        /// <summary>
        /// 会员到期时间
        /// </summary>
        public Nullable<DateTime> ExpiryDate
        {
            get { return _expiryDate; }
            set { RaiseNotifyPropertyChanged(ref _expiryDate, value, nameof(ExpiryDate)); }
        }

        private Nullable<DateTime> _createdDate;
        /// <summary>
        /// 入会时间
        /// </summary>
        public Nullable<DateTime> CreatedDate
        {
            get { return _createdDate; }
            set { RaiseNotifyPropertyChanged(ref _createdDate, value, nameof(CreatedDate)); }
        }

        private bool _isPayMember;
        /// <summary>
        /// 是否付费会员
        /// </summary>
        public bool IsPayMember
        {
            get { return _isPayMember; }
            set { RaiseNotifyPropertyChanged(ref _isPayMember, value, nameof(IsPayMember)); }
        }

        /// <summary>
        /// 付费会员剩余时间文字，不超过30天时显示。
        /// </summary>
        public string PayMemberForDate
        {
            get
            {
                // Days is the whole-day part of the remaining time. An expiry 12.5 days ahead
                // gives 12 and shows the text; 45 days ahead gives empty. A past expiry gives a
                // negative count, which also passes the 30-day test. Non-paying members always get
                // empty.
                if (ExpiryDate.HasValue)
                {
                    var forDate = (ExpiryDate - DateTime.Now).Value.Days;
                    if ((IsPayMember) && forDate <= 30)
                    {
                        return string.Format(LocalizeExtensions.Localize("剩余{0}天", "PeltaLin.CustomerModule"), forDate);
                    }
                }
                return string.Empty;
            }
        }

        #endregion 

        /// <summary>
        /// True for the MotherAndBaby, SelfOrder and FastMode industries, or for any industry when
        /// the food-app recharge setting is "1".
        /// </summary>
        public bool IsDeposit
        {
            get
            {
                if (PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby 
                    || PosClientContext.IndustryVersion == IndustryVersion.SelfOrder 
                    || PosClientContext.IndustryVersion == IndustryVersion.FastMode
                    || userConfigRepository.EqualsValue(UserConfigKeys.AllowRechargeForFoodAppVersion, "1"))
                {
                   return true;
                }
                return false;
            }
        }

        private bool _isShowPrepaidCard;

        public bool IsShowPrepaidCard
        {
            get
            {
                return _isShowPrepaidCard;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref _isShowPrepaidCard, value, nameof(IsShowPrepaidCard));
            }
        }


        private bool _isMemberBirthday;
        /// <summary>
        /// 会员是否过生日
        /// </summary>
        public bool IsMemberBirthday
        {
            get { return _isMemberBirthday; }
            set { RaiseNotifyPropertyChanged(ref _isMemberBirthday, value, nameof(IsMemberBirthday)); }
        }

        /// <summary>
        /// Principal is the total money minus the gift part. Example: Money 150 and giftMoney 30
        /// show 120.00 principal and 30.00 gift; with no customer it returns an empty string.
        /// </summary>
        public string ShowCustomerMoney()
        {
            if (CurrentCustomer == null)
            {
                return "";
            }
            return string.Format(LocalizeExtensions.Localize("储值本金余额：￥{0:F2}，储值赠送余额：￥{1:F2}", "PeltaLin.CustomerModule"), CurrentCustomer.Money - CurrentCustomer.giftMoney, CurrentCustomer.giftMoney);
        }

        /// <summary>
        /// Returns true only after a confirmed refund succeeds. Cancel, a guider selection with no
        /// valid guider, a failed query, or any exception gives false; after an exception msg stays
        /// empty and the error is only logged.
        /// </summary>
        public bool RefundCustomerMoney(out string msg)
        {
            msg = "";
            try
            {
                var refundParams = new QueryCustomerByUidRequestModel
                {
                    customerUid = this.CurrentCustomer.UId
                };
                var queryData = this.customerService.GetSuggestionRefundBalanceResponseData(refundParams);
                if (queryData == null)
                {
                    msg = LocalizeExtensions.Localize("Key_获取退卡余额失败！", "PeltaLin.CustomerModule", "获取退卡余额失败！");
                    return false;
                }

                string refundType = string.Empty;
                // Refund type 1 and 2 have their own labels; 0 and any unknown value fall back to
                // the principal-first label.
                switch (queryData.refundType)
                {
                    case 1:
                        refundType = LocalizeExtensions.Localize("净值比例扣减", "PeltaLin.CustomerModule");
                        break;
                    case 2:
                        refundType = LocalizeExtensions.Localize("仅按本金退款", "PeltaLin.CustomerModule");
                        break;
                    case 0:
                    default:
                        refundType = LocalizeExtensions.Localize("本金优先扣减", "PeltaLin.CustomerModule");
                        break;
                }

                // Argument {2} shows the suggested refund as the principal and {3} shows the rest
                // as gift. Example: remaining 150 and suggestion 120 show principal 120.00, gift
                // 30.00 and a refund of 120.00. {5} is used twice, so the confirmation repeats the
                // suggested amount.
                var prohibitionWords =
                    string.Format(LocalizeExtensions.Localize("{0}的余额为：{1}元\r\n本金金额为：{2}元 ，赠送金额为：{3}元\r\n累计赠送金额为：{4}元，建议退款金额：{5}元\r\n退款方式为{6}\r\n请确认是否退款：{5}元  ？", "PeltaLin.CustomerModule"), 
                        this.CurrentCustomer.Name, 
                        queryData.customerRemainingMoney.ToString("0.00"), 
                        queryData.suggestionRefundAmount.ToString("0.00"), 
                        (queryData.customerRemainingMoney - queryData.suggestionRefundAmount).ToString("0.00"),
                        queryData.totalRewardAmount.ToString("0.00"), 
                        queryData.suggestionRefundAmount.ToString("0.00"), 
                        refundType);
                
                // The third button, guider selection, comes back as Retry. OK refunds with no
                // guider, and any other result falls through to false.
                MessageBoxResult result = messageController.OKCancelRetry(prohibitionWords, LocalizeExtensions.Localize("退卡确认", "PeltaLin.CustomerModule"),
                    LocalizeExtensions.Localize("马上退卡", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("暂时不退", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("选择导购", "PeltaLin.CustomerModule"),null);

                if (result == MessageBoxResult.OK)
                {
                    var refundResult = this.refundMoney(queryData, 0, null, out msg);
                    return refundResult;
                }
                else if (result == MessageBoxResult.Retry)
                {
                    var guider = this.SelectGuider();
                    if (guider != null && guider.UId > 0L)
                    {
                        var guiderUid = guider.UId;
                        IEnumerable<SaleGuider> saleGuiders = null;
                        // Under the new commission scheme the guider goes only through the
                        // sale-guider list with a customer-recharge commission entry, and
                        // guiderUid is cleared to 0 so that refundMoney does not also set
                        // GuiderUid.
                        if (this.userConfigRepository.GetValue(UserConfigKeys.EnableNewCommissionScheme) == "1")
                        {
                            var m = ObjectsContainer.GetObject<IGuiderServices>(false).ConverGuiderToSaleGuider(guider);
                            var scheme = new NewSchemeCommission { GuiderType = m.GuiderType, CommissionRuleSourceType = CommissionRuleSourceType.CUSTOMER_RECHARGE };
                            m.NewSchemeCommissions = new List<NewSchemeCommission> { scheme };
                            guiderUid = 0L;
                            saleGuiders = new List<SaleGuider>() { m };
                        }
                        var refundResult = this.refundMoney(queryData, guiderUid, saleGuiders, out msg);
                        return refundResult;
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
            }
            return false;
        }

        /// <summary>
        /// Raises the guider-selection event synchronously and reads its result from the same args
        /// object; only the first selected guider is used, and an unsuccessful or empty selection
        /// gives null.
        /// </summary>
        private Guider SelectGuider()
        {
            SelectGuiderEventArgs selectGuiderEventArgs = new SelectGuiderEventArgs();
            SelectGuiderEvent.Current.RaiseEvent(selectGuiderEventArgs);
            if (selectGuiderEventArgs.IsSuccess)
            {
                return selectGuiderEventArgs.SelectedGuiders?.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Builds a negative cash recharge for the suggested amount, saves it locally with state 0,
        /// submits it remotely, and on success marks it state 1, zeroes the customer's money and
        /// prints a receipt. If the remote call fails, the local record stays at state 0.
        /// </summary>
        private bool refundMoney(SuggestionRefundBalanceResponseData data, long guiderUid, IEnumerable<SaleGuider> saleGuiders, out string msg)
        {
            Customer customer = this.CurrentCustomer;
            Recharge recharge = new Recharge();
            recharge.Id = UIdGenerator.CreateNew();
            recharge.CashierUId = Cashier.Current.UId;
            recharge.CustomerUId = customer.UId;
            // Both amounts are negated. Example: customer Money 150 and suggestion 120 give Money
            // -120 and GiftMoney -30. The split uses the customer object's Money, not the
            // remaining money returned by the query.
            recharge.Money = data.suggestionRefundAmount * -1m;
            recharge.GiftMoney = (customer.Money - data.suggestionRefundAmount) * -1m;
            recharge.Createtime = DateTime.Now;
            recharge.PayMethod = LocalizeExtensions.Localize("现金", "PeltaLin.CustomerModule");
            recharge.PayMethodCode = 1;
            recharge.state = 0;
            recharge.RechargeType = 103;
            // Only a non-empty sale-guider list is attached, and GuiderUid only for a positive
            // uid, so a refund with no guider leaves both fields at their defaults.
            if (saleGuiders != null && saleGuiders.Count() > 0)
            {
                recharge.saleGuiderList = saleGuiders.ToList();
            }
            if (guiderUid > 0L)
            {
                recharge.GuiderUid = guiderUid;
            }
            msg = "";
            string msgInfo = "";
            // msgInfo is written inside the lambda, either with the local-save failure text or by
            // the remote call's out parameter, and becomes msg when the refund fails.
            var result = this.messageController.LoadingWindow(LocalizeExtensions.Localize("系统正在进行会员退卡，请稍后...", "PeltaLin.CustomerModule"), () =>
            {
                IRechargeRepository objectRechargeRepository = ObjectsContainer.GetObject<IRechargeRepository>(false);
                if (!objectRechargeRepository.AddRecharge(recharge))
                {
                    msgInfo = LocalizeExtensions.Localize("退卡异常，请重试！", "PeltaLin.CustomerModule");
                    return false;
                }
                bool flag = PosTouch.CustomerManagerEx.Recharge(SecurityContext.Account, recharge, out msgInfo, "", "");
                if (flag)
                {
                    recharge.state = 1;
                    objectRechargeRepository.ModifyRecharge(recharge);
                    // The balance before zeroing is kept so that the receipt can show it as the
                    // previous amount.
                    decimal customerMoney = customer.Money;
                    customer.Money = 0m;
                    PrinterServices.RechargePrinter(customer, data.suggestionRefundAmount * -1m, 0m, customerMoney, LocalizeExtensions.Localize("现金", "PeltaLin.CustomerModule"), "", null, false, data.refundType, null);
                }
                return flag;
            });
            // A null result from the loading window counts as failure.
            if (result ?? false)
            {
                msg = LocalizeExtensions.Localize("退卡成功！", "PeltaLin.CustomerModule");
                return true;
            }
            msg = msgInfo;
            return false;
        }

        /// <summary>
        /// Asks the event handler to open the point operation for the current customer and, if it
        /// reports success, reloads the customer from the server so the points and balance shown
        /// are current. Without a current customer it does nothing.
        /// </summary>
        public void PointExchange()
        {
            if (CurrentCustomer == null)
            {
                return;
            }
            RequestCustomerDetailArgs requestCustomerDetailArgs = new RequestCustomerDetailArgs();
            requestCustomerDetailArgs.Customer = CurrentCustomer;
            requestCustomerDetailArgs.SelectorStyle = CustomerDetailOperationType.Point;
            new RequestCustomerDetailEvent().RaiseEvent(requestCustomerDetailArgs);
            if (requestCustomerDetailArgs.IsSuccess)
            {
                LoadCustomer(CurrentCustomer.UId);
            }
        }

        /// <summary>
        /// Created once in the constructor; InitByAttachedInfoResult re-initialises these same
        /// instances, so bindings to them stay valid across customers.
        /// </summary>
        public CustomerKinshipSelectorViewModel CustomerKinshipSelectorViewModel { get; private set; }
        public CustomerBabySelectorViewModel CustomerBabySelectorViewModel { get; private set; }
        public CustomerPetSelectorViewModel CustomerPetSelectorViewModel { get; private set; }
        public CustomerCouponSelectorViewModel CustomerCouponSelectorViewModel { get; private set; }
        public CustomerPassProductSelectorViewModel CustomerPassProductSelectorViewModel { get; private set; }
        public CustomerTagSelectorViewModel CustomerTagSelectorViewModel { get; private set; }
        public CustomerShoppingcartSelectorViewModel CustomerShoppingcartSelectorViewModel { get; private set; }
        public CustomerPrepaidSelectorViewModel CustomerPrepaidSelectorViewModel { get; private set; }
        public CustomerPrivilegeCardSelectorViewModel CustomerPrivilegeCardSelectorViewModel { get; private set; }
        public CustomerDistributerViewModel CustomerDistributerViewModel { get; private set; }
        public CustomerCunsumeStatisticsViewModel CustomerCunsumeStatisticsViewModel { get; private set; }
        /// <summary>
        /// 折扣消费次数
        /// </summary>
        public CustomerLevelDiscountLimitTimesViewModel CustomerLevelDiscountLimitTimesViewModel { get; private set; }
        /// <summary>
        /// Initialised from the customer's category and discount in Init rather than from the
        /// attached info.
        /// </summary>
        public CustomerCategoryViewModel CustomerCategoryViewModel { get; private set; }
        public CustomerFllowupGuiderSelectorViewModel CustomerFllowupGuiderSelectorViewModel { get; private set; }
        /// <summary>
        /// 会员配置
        /// </summary>
        public CustomerDetailSettingViewModel CustomerDetailSettingViewModel { get; private set; }
    }

}
