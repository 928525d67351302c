using System.Collections.ObjectModel;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The page's screen components (discounts, member, settings, the payment process), each created
    /// when first asked for. Written from their callers in this module.
    /// </summary>
    public partial class PaymentPageViewModel
    {
        private EntranceControl _entranceControl;
        private ObservableCollection<OrderDiscountOperateViewModel> _discounts = new ObservableCollection<OrderDiscountOperateViewModel>();
        private CustomerEditViewModel _customerEditViewModel;
        private PaymentSettingsViewModel _paymentSettingsViewModel;
        private StoreOrderPaymentProcess _storeOrderPaymentProcess;
        private PartialPayPaymentProcess _partialPayPaymentProcess;
        private PartialPayCompletePaymentProcess _partialPayCompletePaymentProcess;
        private PaymentsProcessViewModel _paymentsProcessViewModel;
        private PrivilegeCardViewModel _privilegeCardViewModel;
        private CouponSelectViewModel _couponSelectViewModel;
        private TicketPointViewModel _ticketPointViewModel;
        private TicketDiscountViewModel _ticketDiscountViewModel;
        private WipeZeroViewModel _wipeZeroViewModel;
        private FreeOrderViewModel _freeOrderViewModel;
        private PromotionOptionsViewModel _promotionOptionsViewModel;
        private PaymentPagePrefetchService _prefetchService;

        /// <summary>Which components the entrance (sale, recharge, repayment ...) shows and enables.</summary>
        public EntranceControl EntranceControl => _entranceControl ?? (_entranceControl = EntranceControl.GetEntranceControl(Entrance));

        /// <summary>The discounts in effect on the order (coupons, wipe-zero, manual and automatic discounts).</summary>
        /// <summary>The whole-order discounts in effect (the till's own discount view models may hand the page a new list).</summary>
        public ObservableCollection<OrderDiscountOperateViewModel> Discounts
        {
            get { return _discounts; }
            set { _discounts = value ?? new ObservableCollection<OrderDiscountOperateViewModel>(); RaiseNotifyPropertyChanged(nameof(Discounts)); }
        }

        public CustomerEditViewModel CustomerEditViewModel => _customerEditViewModel ?? (_customerEditViewModel = new CustomerEditViewModel(this, Context));

        public PaymentSettingsViewModel PaymentSettingsViewModel => _paymentSettingsViewModel ?? (_paymentSettingsViewModel = new PaymentSettingsViewModel(this));

        /// <summary>Paying the order with the selected methods.</summary>
        public StoreOrderPaymentProcess StoreOrderPaymentProcess => _storeOrderPaymentProcess ?? (_storeOrderPaymentProcess = new StoreOrderPaymentProcess(this, Context));

        /// <summary>Taking part of the amount only (the order stays open).</summary>
        internal PartialPayPaymentProcess PartialPayPaymentProcess => _partialPayPaymentProcess ?? (_partialPayPaymentProcess = new PartialPayPaymentProcess(this, Context));

        /// <summary>Paying the rest of a partly paid order and completing it.</summary>
        internal PartialPayCompletePaymentProcess PartialPayCompletePaymentProcess => _partialPayCompletePaymentProcess ?? (_partialPayCompletePaymentProcess = new PartialPayCompletePaymentProcess(this, Context));

        /// <summary>The process the page pays with (the partial pay processes are started by their own commands).</summary>
        public IPaymentProcess CurrentPaymentProcess => StoreOrderPaymentProcess;

        /// <summary>The member's coupons used on the order.</summary>
        public CouponSelectViewModel CouponSelectViewModel => _couponSelectViewModel ?? (_couponSelectViewModel = new CouponSelectViewModel(this, Context));

        /// <summary>The member's privilege cards used on the order.</summary>
        public PrivilegeCardViewModel PrivilegeCardViewModel => _privilegeCardViewModel ?? (_privilegeCardViewModel = new PrivilegeCardViewModel(this, Context));

        /// <summary>The member's points exchanged for money on the order.</summary>
        public TicketPointViewModel TicketPointViewModel => _ticketPointViewModel ?? (_ticketPointViewModel = new TicketPointViewModel(this, Context));

        /// <summary>The whole-order discount (rate, deduction or new price).</summary>
        public TicketDiscountViewModel TicketDiscountViewModel => _ticketDiscountViewModel ?? (_ticketDiscountViewModel = new TicketDiscountViewModel(this, Context));

        /// <summary>The wipe-zero of the order amount.</summary>
        public WipeZeroViewModel WipeZeroViewModel => _wipeZeroViewModel ?? (_wipeZeroViewModel = new WipeZeroViewModel(this, Context));

        /// <summary>Giving the order away (免单).</summary>
        public FreeOrderViewModel FreeOrderViewModel => _freeOrderViewModel ?? (_freeOrderViewModel = new FreeOrderViewModel(this, Context));

        /// <summary>The promotions the order can choose between.</summary>
        public PromotionOptionsViewModel PromotionOptionsViewModel => _promotionOptionsViewModel ?? (_promotionOptionsViewModel = new PromotionOptionsViewModel(this, Context));

        /// <summary>What the page reads from the server while it opens (supplier payment switches, the member's deposits).</summary>
        public PaymentPagePrefetchService PrefetchService => _prefetchService ?? (_prefetchService = new PaymentPagePrefetchService(this));

        public PaymentsProcessViewModel PaymentsProcessViewModel => _paymentsProcessViewModel ?? (_paymentsProcessViewModel = new PaymentsProcessViewModel(this));
    }
}
