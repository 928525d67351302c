/*
 * Turns the payment methods for the current entrance into view models and keeps the visible subset
 * in step with the page mode and the selected customer. Init runs BuildPaymentViewModels, which
 * filters the service's payments, keeps those whose Premise passes, wraps them through
 * CreatePaymentViewModel and hides package children in GetVisiblePayments. The result becomes
 * _originalVisiblePayments, the baseline every later visible list is filtered from. Mode and
 * customer events re-check the pass card and shopping card entries, and SwitchPaymentList narrows
 * the list to a whitelist, halting those re-checks until reset. The handlers read the baseline,
 * which only Init sets, so Init must run first.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Events;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.PaymentModule.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    public class PaymentMethodsViewModel : Bindable
    {
        /// <summary>
        /// Codes from the last SwitchPaymentList call; an empty list means no whitelist is active.
        /// </summary>
        public IEnumerable<int> PaymentMethodWhiteList { get; private set; } = new List<int>();

        /// <summary>
        /// True while a whitelist is active; ShowPassPayment and ShowShoppingCardPayment then
        /// return at once, so customer or mode events cannot overwrite the narrowed list.
        /// </summary>
        private bool _hasSwitchTmpPaymentList;

        /// <summary>
        /// Customer whose shopping cards were last requested; a later call with the same UId skips
        /// the reload. It is also set when the customer is null or has UId 0, which then never
        /// matches a real UId.
        /// </summary>
        private Customer _lastCustomerOfQueryShoppingCards;

        /// <summary>
        /// Every view model that passed Premise and was Visible when created, including package
        /// children that GetVisiblePayments leaves out of VisiblePayments.
        /// </summary>
        private List<PaymentViewModel> _allPayments = new List<PaymentViewModel>();
        /// <summary>
        /// 所有的付款方式VM（只在初始化时赋值）
        /// </summary>
        public IEnumerable<PaymentViewModel> AllPayments
        {
            get
            {
                return _allPayments;
            }
        }

        /// <summary>
        /// Calculation context taken from the page view model and handed to every payment view
        /// model this class creates.
        /// </summary>
        private PaymentCaculateContext _context;

        private PaymentPageViewModel _paymentPageViewModel;

        private IEnumerable<PaymentViewModel> _visiblePayments = new List<PaymentViewModel>();

        /// <summary>
        /// 显示的付款方式VM集合
        /// </summary>
        public IEnumerable<PaymentViewModel> VisiblePayments
        {
            get
            {
                return _visiblePayments;
            }
            // Null is replaced with an empty list, so readers never see null. The change event is
            // raised before the property notification, and only when the content differs.
            private set
            {
                if (value == null)
                {
                    value = new List<PaymentViewModel>();
                }
                var oldVisiblePayments = _visiblePayments;
                _visiblePayments = value;
                RaiseVisiblePaymentsChanged(oldVisiblePayments, _visiblePayments);
                RaiseNotifyPropertyChanged("VisiblePayments");
            }
        }

        public event EventHandler<VisiblePaymentsChangedEventArgs> VisiblePaymentsChanged;
        /// <summary>
        /// Compares by count first, then position by position with !=, so a new list holding the
        /// same items in the same order raises nothing. Example: old [A, B] and new [A, C] differ
        /// at index 1 and raise; [A, B] replaced by another [A, B] does not.
        /// </summary>
        private void RaiseVisiblePaymentsChanged(IEnumerable<PaymentViewModel> oldVal, IEnumerable<PaymentViewModel> newVal)
        {
            if ((oldVal?.Count() ?? 0) != (newVal?.Count() ?? 0))
            {
                VisiblePaymentsChanged?.Invoke(this, new VisiblePaymentsChangedEventArgs(oldVal, newVal));
                return;
            }
            for (int i = 0; i < (newVal?.Count() ?? 0); i++)
            {
                if (newVal?.ElementAt(i) != oldVal?.ElementAt(i))
                {
                    VisiblePaymentsChanged?.Invoke(this, new VisiblePaymentsChangedEventArgs(oldVal, newVal));
                    return;
                }
            }
        }

        /// <summary>
        /// Baseline built once by BuildPaymentViewModels. SwitchPaymentList filters it by payment
        /// code, and the pass card and shopping card checks filter it by Visible, so toggling
        /// Visible on its items is how entries are shown or hidden.
        /// </summary>
        private IEnumerable<PaymentViewModel> _originalVisiblePayments;

        /// <summary>
        /// Applied in BuildPaymentViewModels after the context filters; a null result becomes an
        /// empty list. It only takes effect if set before Init.
        /// </summary>
        public Func<IEnumerable<IPayment>, IEnumerable<IPayment>> AllPaymentsFilter { get; set; }

        /// <summary>
        /// Wires three triggers to the same pair of checks. The mode change handler runs them
        /// without checking IsObsolete, while both aggregator handlers check it first.
        /// </summary>
        public PaymentMethodsViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentException();
            }

            _paymentPageViewModel = paymentPageViewModel;
            _context = _paymentPageViewModel.Context;

            _paymentPageViewModel.ModeChanged += (s, e) =>
            {
                ShowPassPayment();
                ShowShoppingCardPayment();
            };

            //会员更换时，刷新次卡和储值卡的Visible
            EventAggregatorFactory.GetInstance().GetEvent<Domain.Events.SelectedCustomerChangedEvent>().Subscribe(e =>
            {
                // Aggregator events reach every subscribed instance, so a page marked obsolete
                // ignores them instead of rebuilding its lists.
                if (_paymentPageViewModel.IsObsolete)
                {
                    return;
                }
                //会员储值卡、次卡
                ShowPassPayment();
                ShowShoppingCardPayment();
            });

            //会员增值之后更新付款方式可用性
            EventAggregatorFactory.GetInstance().GetEvent<SelectedCustomerInfoUpdatedEvent>().Subscribe(() =>
            {
                if (_paymentPageViewModel.IsObsolete)
                {
                    return;
                }
                //会员储值卡、次卡
                ShowPassPayment();
                ShowShoppingCardPayment();
            });
        }

        /// <summary>
        /// VM初始化
        /// </summary>
        /// <returns></returns>
        public void Init()
        {
            BuildPaymentViewModels();
        }

        /// <summary>
        /// Null or empty codes reset to the baseline and re-run both card checks. Otherwise a
        /// package stays only if all its codes are whitelisted, and any other payment stays if its
        /// own code is. Example: whitelist {1, 2} keeps a package with codes {1, 2} and payment 2,
        /// but drops a package with {1, 3}. A package whose PaymentCodes is null is kept.
        /// </summary>
        internal void SwitchPaymentList(IEnumerable<int> paymentMethodCodes = null)
        {
            if (paymentMethodCodes == null || !paymentMethodCodes.Any())
            {
                PaymentMethodWhiteList = new List<int>();
                VisiblePayments = _originalVisiblePayments;
                _hasSwitchTmpPaymentList = false;
                ShowPassPayment();
                ShowShoppingCardPayment();
            }
            else
            {
                PaymentMethodWhiteList = new HashSet<int>(paymentMethodCodes);
                _hasSwitchTmpPaymentList = true;
                var switchResult = _originalVisiblePayments.Where(item =>
                {
                    if (item.Payment is AggregatePaymentPackage)
                    {
                        if ((item.Payment as AggregatePaymentPackage)?.PaymentCodes?.Any(o => !paymentMethodCodes.Contains(o)) == true)
                        {
                            return false;
                        }
                        return true;
                    }
                    return paymentMethodCodes.Contains(item.PaymentCode);
                })?.ToList();

                // With no match the baseline is shown, but _hasSwitchTmpPaymentList stays true, so
                // the card checks remain suspended.
                if (switchResult.Any())
                {
                    VisiblePayments = switchResult;
                }
                else
                {
                    VisiblePayments = _originalVisiblePayments;
                }
            }
            // Runs in both branches, so selections made against the previous list are cleared.
            _paymentPageViewModel.ClearSelectedPayments(true);
        }

        /// <summary>
        /// 显示次卡付款方式
        /// </summary>
        private void ShowShoppingCardPayment()
        {
            if (_hasSwitchTmpPaymentList)
            {
                return;
            }

            // Looks up the entry in the baseline, so a shopping card payment absent at build time
            // is never shown here.
            var payment = _originalVisiblePayments.FirstOrDefault(o => o.PaymentCode == (int)CommonPaymentCodes.ShoppingCard);
            if (payment == null)
            {
                return;
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.房地产销售系统 &&
                (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.房地产置业顾问入口 ||
                PosClientContext.SecondIndustryVersion == SecondIndustryVersion.购房凭证入口))
            {
                // For these two industry entrances the entry is always shown, whatever the
                // customer, and the visible list is rebuilt only when Visible actually changes.
                if (!payment.Visible)
                {
                    payment.Visible = true;
                    VisiblePayments = _originalVisiblePayments.Where(o => o.Visible).ToList();
                }
                return;
            }

            var customer = _paymentPageViewModel?.Context?.Customer;

            if (customer != null && customer.UId > 0)
            {
                // Same customer as last time: the card query is not repeated and Visible keeps its
                // earlier value.
                if (customer.UId == _lastCustomerOfQueryShoppingCards?.UId)
                {
                    return;
                }
                (payment as ShoppingcardPaymentViewModel).LoadShoppingCardsAsync(() =>
                {
                    if (_context?.Customer?.ShoppingCards?.Any() == true)
                    {
                        payment.Visible = true;
                    }
                    else
                    {
                        payment.Visible = false;
                    }
                    VisiblePayments = _originalVisiblePayments.Where(o => o.Visible).ToList();
                });
            }
            else
            {
                // No customer or UId 0: the entry is hidden at once with no query.
                payment.Visible = false;
                VisiblePayments = _originalVisiblePayments.Where(o => o.Visible).ToList();
            }
            _lastCustomerOfQueryShoppingCards = customer;
        }

        /// <summary>
        /// 显示储值卡付款方式
        /// </summary>
        private void ShowPassPayment()
        {
            if (_hasSwitchTmpPaymentList)
            {
                return;
            }
            var payment = _originalVisiblePayments.FirstOrDefault(item => item.PaymentCode == (int)CommonPaymentCodes.Passcard);
            if (payment == null)
            {
                return;
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.房地产销售系统 &&
                (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.房地产置业顾问入口 ||
                PosClientContext.SecondIndustryVersion == SecondIndustryVersion.购房凭证入口))
            {
                if (!payment.Visible)
                {
                    payment.Visible = true;
                    VisiblePayments = _originalVisiblePayments.Where(o => o.Visible).ToList();
                }
                return;
            }

            // Visible only when the customer holds a pass product with AvailableTimes above 0;
            // with no customer or no attached info it is false. Each run rebuilds VisiblePayments,
            // and the callers run this before ShowShoppingCardPayment, so one trigger can raise
            // two change events.
            payment.Visible = _paymentPageViewModel.Context.Customer?.AttachedInfoResult?.customerPassProducts?.Any(o => o.AvailableTimes > 0) ?? false;//储值卡次数大于0时，显示储值卡付款方式
            VisiblePayments = _originalVisiblePayments.Where(o => o.Visible).ToList();
        }

        /// <summary>
        /// 构建PaymentViewModel集合
        /// </summary>
        private void BuildPaymentViewModels()
        {
            var errors = string.Empty;

            var services = new PaymentServices();
            IEnumerable<IPayment> payments = null;

            // This entrance builds its list from supplier pay method switches; if fetching them
            // fails the list is empty and the error text is not shown.
            if (_paymentPageViewModel.Entrance == PaymentEntrance.SpecializedInspectionFee)//专项稽核佣金
            {
                var supplierSwitchs = new List<SupplierPayMethodSwitch>();
                var getSupplierSwitchsRes = _paymentPageViewModel.PrefetchService.GetSupplierPayMethodSwitchs(out supplierSwitchs, out errors);
                if (!getSupplierSwitchsRes)
                {
                    payments = new List<IPayment>();
                }
                else
                {
                    payments = services.GetPayments(_paymentPageViewModel.Entrance, supplierSwitchs);
                }
            }
            else
            {
                payments = services.GetPayments(_paymentPageViewModel.Entrance, false, true);
            }

            // Removes payments whose code is listed as not supported, then, if an allowed list is
            // non-empty, keeps only codes on it.
            if (_context.NotSupportedPayments != null && _context.NotSupportedPayments.Any())
            {
                payments = payments.Where(payment => !_context.NotSupportedPayments.Any(pamentCode => pamentCode == payment.GetPaymentCode())).ToList();
            }
            if (_context.AvailablePayments != null && _context.AvailablePayments.Any())
            {
                payments = payments.Where(payment => _context.AvailablePayments.Any(paymentCode => paymentCode == payment.GetPaymentCode())).ToList();
            }

            if (AllPaymentsFilter != null)
            {
                payments = AllPaymentsFilter(payments) ?? new List<IPayment>();
            }

            List<PaymentViewModel> paymentViewModels = new List<PaymentViewModel>();

            foreach (var item in payments)
            {
                // Premise decides whether a payment can be offered; errors is overwritten on each
                // call and never read.
                if (item.Premise(out errors))
                {
                    var paymentVM = CreatePaymentViewModel(item);
                    // Null view models and ones that set themselves invisible on creation are
                    // dropped before the package filtering.
                    if (paymentVM != null && paymentVM.Visible)
                    {
                        paymentViewModels.Add(paymentVM);
                    }
                }
            }

            // The baseline and VisiblePayments are set before _allPayments, so handlers of the
            // change event raised here still see the previous AllPayments.
            _originalVisiblePayments = GetVisiblePayments(paymentViewModels);
            VisiblePayments = _originalVisiblePayments;
            _allPayments = paymentViewModels;
        }

        /// <summary>
        /// 根据一定规则从传入的payments中筛选出被显示的集合
        /// </summary>
        /// <param name="payments"></param>
        /// <returns></returns>
        protected internal List<PaymentViewModel> GetVisiblePayments(List<PaymentViewModel> payments)
        {
            List<PaymentViewModel> visiblePayments = new List<PaymentViewModel>();

            if (payments == null)
            {
                return visiblePayments;
            }
            List<int> codes = new List<int>();
            foreach (var include in payments.Where(o => o.Payment is IPaymentPackage && ((o.Payment as AggregatePaymentPackage)?.EnableShowPayment ?? true)))//复杂的针对BasePaymentPackage添加需要隐藏的付款方式
            {
                var package = include.Payment as IPaymentPackage;
                if (package != null)
                {
                    codes.AddRange(package.PaymentCodes);
                }
            }

            //除去使用了payment package的子付款方式
            return payments.Where(o => !codes.Any(p => p == o.PaymentCode) && ((o.Payment as AggregatePaymentPackage)?.EnableShowPayment ?? true)).ToList();
        }

        /// <summary>
        /// 创建付款方式VM
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        internal PaymentViewModel CreatePaymentViewModel(IPayment payment)
        {
            // An optional customization from InstanceFactory gets the first chance to build the
            // view model; the switch below runs only when it is absent or returns null.
            var customableImpl = InstanceFactory.GetObject<INewPayCustomable>(null, true);

            PaymentViewModel paymentViewModel = null;
            if (customableImpl != null)
            {
                paymentViewModel = customableImpl.CreatePaymentViewModel(_paymentPageViewModel, payment);
            }

            if (paymentViewModel == null)
            {
                switch (payment.PayMethodType)
                {
                    case PayMethodType.CustomerPointsPay:
                        paymentViewModel = new CustomerPointsPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.Deposit:
                        paymentViewModel = new DepositPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.Cash:
                        paymentViewModel = new CashPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.PassProduct:
                        paymentViewModel = new PassProductPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.UnionPay:
                        // UnionPay payments that meet IsLocalScanCodePayment get the local scan
                        // record view model; all others get the generic UnionPay one.
                        if (IsLocalScanCodePayment(payment))
                        {
                            paymentViewModel = new LocalScanCodeRecordPaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else
                        {
                            paymentViewModel = new UnionPayViewModel(_paymentPageViewModel, _context, payment);
                        }

                        break;
                    case PayMethodType.StoredValueCard:
                        paymentViewModel = new StoredValueCardPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.ThirdPay:
                        // Order matters here: specific codes win first, then ImmediatePay mode,
                        // then the QR code interface, then card support, and POS scanning is the
                        // fallback. A QR code payment configured for ImmediatePay therefore gets
                        // ThirdPayImmediatePayViewModel.
                        if (payment.GetPaymentCode() == (int)CommonPaymentCodes.ObbeVanMaiDan)
                        {
                            paymentViewModel = new ObbeVanMaiDanPaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else if (payment.GetPaymentCode() == (int)CommonPaymentCodes.MeiTuanMaiDan)
                        {
                            paymentViewModel = new MeiTuanMaiDanPaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else if (payment.GetPaymentCode() == (int)CommonPaymentCodes.Token)
                        {
                            paymentViewModel = new CreditPaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else if (payment.GetPaymentCode() == (int)CommonPaymentCodes.DirectRecharge)
                        {
                            paymentViewModel = new ChargeBalancePaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else if (payment.PaymentConfig.ThirdPayMode == ThirdPayMode.ImmediatePay)
                        {
                            paymentViewModel = new ThirdPayImmediatePayViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else if (payment is IQRCCodePayment)
                        {
                            paymentViewModel = new ThirdPayCustomerScanCodePaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else if (payment is ICardPayable)
                        {
                            paymentViewModel = new ThirdPayMultipleCardPaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        else
                        {
                            paymentViewModel = new ThirdPayPosScanCodePaymentViewModel(_paymentPageViewModel, _context, payment);
                        }
                        break;
                    case PayMethodType.PaymentPackage:
                        var package = payment as BasePaymentPackage;

                        switch (package.PackageType)
                        {
                            case PaymentPackageType.AggregatePayment:
                            // Aggregate and FaceNo packages share one branch: card packages get
                            // the multiple card view model and all others get POS scanning.
                            case PaymentPackageType.FaceNo:
                                if (package is AggregateThirdPayMultipleCardPackage)
                                {
                                    paymentViewModel = new ThirdPayMultipleCardPaymentViewModel(_paymentPageViewModel, _context, payment);
                                }
                                else
                                {
                                    paymentViewModel = new ThirdPayPosScanCodePaymentViewModel(_paymentPageViewModel, _context, payment);
                                }
                                break;
                            case PaymentPackageType.PeltaLinPayCoupon:
                                paymentViewModel = new PeltaLinPayCouponPaymentViewModel(_paymentPageViewModel, _context, payment);
                                break;
                            default:
                                paymentViewModel = new PaymentViewModel(_paymentPageViewModel, _context, payment);
                                break;
                        }
                        break;
                    case PayMethodType.AlreadyPaid:
                        paymentViewModel = new PaidPaymentsPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.PrepaidCard:
                        paymentViewModel = new PrepaidCardPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.ShoppingCard:
                        paymentViewModel = new ShoppingcardPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.CommonCoupon://优惠券
                        paymentViewModel = new CommonCouponPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.customerSubsidy:
                        paymentViewModel = new ViewModel.PaymentViewModels.CustomerSubsidyPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    case PayMethodType.ChangeOrderBalancePayment:
                        paymentViewModel = new ChangeOrderPaidPaymentsPaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                    default:
                        // Any type not listed falls back to the base PaymentViewModel.
                        paymentViewModel = new PaymentViewModel(_paymentPageViewModel, _context, payment);
                        break;
                }
            }
            return paymentViewModel;
        }

        private static bool IsLocalScanCodePayment(IPayment payment)
        {
            // Requires the concrete type plus all four capabilities; a payment missing any one is
            // treated as plain UnionPay.
            return payment is LocalScanCodeRecordPayment
                && payment is IScanCodeCallable
                && payment is IPayResultQueryable
                && payment is IPaymentConfirmable
                && payment is IPollingPayment;
        }
    }

    /// <summary>
    /// Carries both lists of a change; nulls become empty lists, so handlers can enumerate
    /// OldPayments and NewPayments without null checks.
    /// </summary>
    public class VisiblePaymentsChangedEventArgs : System.EventArgs
    {
        public IEnumerable<PaymentViewModel> OldPayments { get; private set; } = new List<PaymentViewModel>();
        public IEnumerable<PaymentViewModel> NewPayments { get; private set; } = new List<PaymentViewModel>();
        internal VisiblePaymentsChangedEventArgs(IEnumerable<PaymentViewModel> oldPayments, IEnumerable<PaymentViewModel> newPayments)
        {
            if (oldPayments == null)
            {
                oldPayments = new List<PaymentViewModel>();
            }
            if (newPayments == null)
            {
                newPayments = new List<PaymentViewModel>();
            }
            OldPayments = oldPayments;
            NewPayments = newPayments;
        }
    }
}
