/*
 * View models behind parts of the payment page: a group-meal dialog that collects pickup method,
 * pickup time and customer contact, items for a "more" menu whose switches write flags into the
 * payment calculation context, and a list of coupons already consumed by partial payments that can
 * be picked for refund. Each view model reads and writes state through the shared
 * PaymentCaculateContext and reaches the page's controller and refresh methods through
 * PaymentPageViewModel. The group-meal flow runs Select to prefill and open the dialog, then
 * ConfirmGroupMealInfo or DeleteGroupMealInfo to write the result back to the context. Coupon
 * refunds run StartRefund, which hands the consumed coupons to an event and reads the cancelled
 * ones back from the same argument object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Core.Json;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit;
namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Edits the group-meal pickup details for the current order. The fields are only a working
    /// copy; the stored copy lives in the context's TicketSourceOrderInfo and changes only through
    /// ConfirmGroupMealInfo or DeleteGroupMealInfo.
    /// </summary>
    public class GroupMealViewModel : Bindable
    {
        #region Fields

        /// <summary>
        /// Alerts raised by the validation and context calls go through this controller. Only this
        /// class can replace it, because the setter is private.
        /// </summary>
        internal IMessageController MessageController { get; private set; } = new MessageController();

        private bool _showEntrance = true;
        private bool _showGroupMeal;
        private DateTime? _takeFoodTime;
        private string _customerPhoneNumber;
        private string _customerName;

        /// <summary>
        /// Shared calculation context. HasGroupMealInfo, Select, ConfirmGroupMealInfo and
        /// DeleteGroupMealInfo all read or change its group-meal info.
        /// </summary>
        private PaymentCaculateContext _context;
        private PaymentPageViewModel _paymentPageViewModel;
        private ObservableCollection<GroupMealTakeFoodMethodItemViewModel> _takeFoodMethods = new ObservableCollection<GroupMealTakeFoodMethodItemViewModel>();
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates exactly two pickup-method items, types 1 and 2, which are the only values the
        /// item constructor accepts. The items are exposed through a read-only wrapper so the view
        /// cannot add or remove them.
        /// </summary>
        public GroupMealViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
        {
            _paymentPageViewModel = paymentPageViewModel;
            _context = context;
            _takeFoodMethods.Add(new GroupMealTakeFoodMethodItemViewModel(this, 1));
            _takeFoodMethods.Add(new GroupMealTakeFoodMethodItemViewModel(this, 2));
            TakeFoodMethods = new ReadOnlyObservableCollection<GroupMealTakeFoodMethodItemViewModel>(_takeFoodMethods);
            // Copies the current visibility setting, then keeps it in step through
            // SettingsChanged. The -= before += keeps this instance's handler from being attached
            // twice. The subscription also keeps this view model referenced for as long as the
            // settings view model raises the event.
            ShowGroupMeal = _paymentPageViewModel.PaymentSettingsViewModel.ShowGroupMeal;
            _paymentPageViewModel.PaymentSettingsViewModel.SettingsChanged -= PaymentSettingsViewModelSettingsChangedHandler;
            _paymentPageViewModel.PaymentSettingsViewModel.SettingsChanged += PaymentSettingsViewModelSettingsChangedHandler;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Only this setter compares values, so setting ShowEntrance to the same value raises no
        /// notification; the other setters in this class notify on every assignment.
        /// </summary>
        public bool ShowEntrance
        {
            get { return _showEntrance; }
            internal set
            {
                if (_showEntrance == value)
                {
                    return;
                }
                _showEntrance = value;
                this.RaiseNotifyPropertyChanged("ShowEntrance");
            }
        }

        public bool ShowGroupMeal
        {
            get { return _showGroupMeal; }
            private set
            {
                _showGroupMeal = value;
                this.RaiseNotifyPropertyChanged("ShowGroupMeal");
            }
        }

        public ReadOnlyObservableCollection<GroupMealTakeFoodMethodItemViewModel> TakeFoodMethods { get; private set; }

        public DateTime? TakeFoodTime
        {
            get { return _takeFoodTime; }
            set
            {
                _takeFoodTime = value;
                this.RaiseNotifyPropertyChanged("TakeFoodTime");
            }
        }
        public string CustomerPhoneNumber
        {
            get { return _customerPhoneNumber; }
            set
            {
                _customerPhoneNumber = value;
                this.RaiseNotifyPropertyChanged("CustomerPhoneNumber");
            }
        }
        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                this.RaiseNotifyPropertyChanged("CustomerName");
            }
        }
        /// <summary>
        /// Computed from the context on each read and never announced through property-changed, so
        /// a binding sees a change only when it re-reads the value.
        /// </summary>
        public bool HasGroupMealInfo
        {
            get { return _context.TicketSourceOrderInfo != null; }
        }
        #endregion Properties


        #region Methods
        /// <summary>
        /// Checks the inputs in a fixed order: pickup method, pickup time, phone number, then name.
        /// It alerts on the first missing one and returns false. An empty string counts as missing
        /// for phone and name. Only when all four are present is a TicketSourceOrderInfo built and
        /// handed to the context, whose failure message is shown as given.
        /// </summary>
        public bool ConfirmGroupMealInfo()
        {
            if (!TakeFoodMethods.Any(o => o.IsSelected))
            {
                MessageController.Alert(LocalizeExtensions.Localize("请设置取餐方式！", "PeltaLin.PaymentModule"));
                return false;
            }
            if (!TakeFoodTime.HasValue)
            {
                MessageController.Alert(LocalizeExtensions.Localize("请设置取餐时间！", "PeltaLin.PaymentModule"));
                return false;
            }
            if (string.IsNullOrEmpty(CustomerPhoneNumber))
            {
                MessageController.Alert(LocalizeExtensions.Localize("请设置联系电话！", "PeltaLin.PaymentModule"));
                return false;
            }
            if (string.IsNullOrEmpty(CustomerName))
            {
                MessageController.Alert(LocalizeExtensions.Localize("请设置联系人姓名！", "PeltaLin.PaymentModule"));
                return false;
            }
            string message = string.Empty;
            if (!_context.SetGroupMealInfo(new TicketSourceOrderInfo
            {
                pickUpType = TakeFoodMethods.FirstOrDefault(o => o.IsSelected)?.TakeFoodMethodType,
                expectedFetchTime = TakeFoodTime,
                receiverName = CustomerName,
                receiverPhone = CustomerPhoneNumber
            }, out message))
            {
                MessageController.Alert(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the stored group-meal info through the context and alerts with the context's
        /// message when it refuses. The local fields are left as they are until the next Select
        /// resets them.
        /// </summary>
        public bool DeleteGroupMealInfo()
        {
            string message = string.Empty;
            if (!_context.DeleteGroupMealInfo(out message))
            {
                MessageController.Alert(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the form first so values from an earlier dialog never carry over. It then
        /// prefills from the context's stored info, if there is any, and opens the dialog with this
        /// view model. If the stored pickUpType matches neither item, no method is selected, and
        /// ConfirmGroupMealInfo will demand one.
        /// </summary>
        public void Select()
        {
            Reset();
            var ticketSourceOrderInfo = _context.TicketSourceOrderInfo;
            if (_context.TicketSourceOrderInfo != null)
            {
                var takeFoodMethod = TakeFoodMethods.FirstOrDefault(o => o.TakeFoodMethodType == ticketSourceOrderInfo.pickUpType);
                if (takeFoodMethod != null)
                {
                    takeFoodMethod.IsSelected = true;
                }
                TakeFoodTime = ticketSourceOrderInfo.expectedFetchTime;
                CustomerName = ticketSourceOrderInfo.receiverName;
                CustomerPhoneNumber = ticketSourceOrderInfo.receiverPhone;
            }
            _paymentPageViewModel.Controller.OpenSetGroupMealInfoDialog(this);
        }

        private void PaymentSettingsViewModelSettingsChangedHandler(object sender, EventArgs e)
        {
            ShowGroupMeal = _paymentPageViewModel.PaymentSettingsViewModel.ShowGroupMeal;
        }

        private void Reset()
        {
            // Clearing each item through IsSelected is safe: the setter clears the other items
            // only when one becomes true, so assigning false here triggers no cascade.
            TakeFoodMethods.ToList().ForEach(o => o.IsSelected = false);
            TakeFoodTime = null;
            CustomerName = null;
            CustomerPhoneNumber = null;
        }

        #endregion Methods
    }

    /// <summary>
    /// One selectable pickup option. Its IsSelected setter makes the parent's options mutually
    /// exclusive.
    /// </summary>
    public class GroupMealTakeFoodMethodItemViewModel : Bindable
    {
        #region Fields

        private GroupMealViewModel _groupMealViewModel;
        private string _takeFoodMethodName;
        private bool _isSelected;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Type 1 and type 2 map to the two localized captions. Any other type throws
        /// NotImplementedException, so callers must pass one of these two values.
        /// </summary>
        internal GroupMealTakeFoodMethodItemViewModel(GroupMealViewModel groupMealViewModel,int takeFoodMethodType)
        {
            _groupMealViewModel = groupMealViewModel;
            this.TakeFoodMethodType = takeFoodMethodType;
            switch (this.TakeFoodMethodType)
            {
                case 1:
                    this.TakeFoodMethodName = LocalizeExtensions.Localize("自提", "PeltaLin.PaymentModule");
                    break;
                case 2:
                    this.TakeFoodMethodName = LocalizeExtensions.Localize("外送", "PeltaLin.PaymentModule");
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion Constructors

        #region Properties

        public int TakeFoodMethodType { get; private set; }

        public string TakeFoodMethodName
        {
            get { return _takeFoodMethodName; }
            private set
            {
                _takeFoodMethodName = value;
                this.RaiseNotifyPropertyChanged("TakeFoodMethodName");
            }
        }

        /// <summary>
        /// Selecting this item clears every sibling, for example selecting type 2 while type 1 is
        /// on turns type 1 off. Deselecting affects only this item, so all items can end up
        /// unselected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (_isSelected)
                {
                    _groupMealViewModel.TakeFoodMethods.Where(o => o != this).ToList().ForEach(o => o.IsSelected = false);
                }
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Base entry for the "more" menu, holding a caption, an icon and the owning page view model
    /// that subclasses use to reach the context. Caption and Icon raise no change notification, so
    /// the view does not see later assignments to them.
    /// </summary>
    public class MoreOperationItemViewModel : Bindable
    {
        #region Fields

        private string _caption;
        private IconFont _icon;

        #endregion Fields

        #region Constructors

        public MoreOperationItemViewModel(PaymentPageViewModel paymentPageViewModel, string caption, IconFont icon)
        {
            this.PaymentPageViewModel = paymentPageViewModel;
            _icon = icon;
            _caption = caption;
        }

        #endregion Constructors

        #region Properties

        public PaymentPageViewModel PaymentPageViewModel { get; private set; }
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public IconFont Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        #endregion Properties
    }

    /// <summary>
    /// Menu entry that runs the command supplied at construction.
    /// </summary>
    public class MoreButtonItemViewModel : MoreOperationItemViewModel
    {
        #region Constructors

        public MoreButtonItemViewModel(PaymentPageViewModel paymentPageViewModel, string caption, IconFont icon, ICommand cmd) : base(paymentPageViewModel,caption, icon)
        {
            this.Command = cmd;
        }

        #endregion Constructors

        #region Properties

        public ICommand Command { get; private set; }

        #endregion Properties
    }

    /// <summary>
    /// Menu entry with an on/off state. Subclasses react to changes through OnCheckedChanged.
    /// </summary>
    public class MoreSwitchItemViewModel : MoreOperationItemViewModel
    {
        #region Fields

        private bool _isChecked;

        #endregion Fields

        #region Constructors

        public MoreSwitchItemViewModel(PaymentPageViewModel paymentPageViewModel, string caption, IconFont icon) : base(paymentPageViewModel, caption, icon)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Acts only on a real change: the hook runs before the notification, so the context is
        /// already updated when bindings react. The initial false never runs the hook, so the
        /// context flag stays untouched until the switch is first toggled.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnCheckedChanged();
                    this.RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Empty by default. Subclasses override it to copy IsChecked into a flag on the payment
        /// context.
        /// </summary>
        protected virtual void OnCheckedChanged()
        {
        }

        #endregion Methods
    }

    /// <summary>
    /// Switch that mirrors IsChecked into the context's PrintInvoiceQRCodeEnable flag.
    /// </summary>
    public class PrintInvoiceQRCodeSwitchItemViewModel : MoreSwitchItemViewModel
    {
        #region Constructors

        public PrintInvoiceQRCodeSwitchItemViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel, LocalizeExtensions.Localize("打印开票二维码", "PeltaLin.PaymentModule"), IconFont.CardDetail)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void OnCheckedChanged()
        {
            this.PaymentPageViewModel.Context.PrintInvoiceQRCodeEnable = this.IsChecked;
        }

        #endregion Methods
    }

    /// <summary>
    /// Switch that mirrors IsChecked into the context's TicketPrintMailTheQRCodeEnable flag.
    /// </summary>
    public class PrintMailTheQRCodeSwitchItemViewModel : MoreSwitchItemViewModel
    {
        #region Constructors

        public PrintMailTheQRCodeSwitchItemViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel, LocalizeExtensions.Localize("打印邮寄二维码", "PeltaLin.PaymentModule"), IconFont.CardDetail)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void OnCheckedChanged()
        {
            this.PaymentPageViewModel.Context.TicketPrintMailTheQRCodeEnable = this.IsChecked;
        }

        #endregion Methods
    }

    /// <summary>
    /// Switch that stores its state in the context's notNeedRewardPoint field as an integer.
    /// </summary>
    public class NotNeedRewardPointSwitchItemViewModel : MoreSwitchItemViewModel
    {
        #region Constructors

        public NotNeedRewardPointSwitchItemViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel, LocalizeExtensions.Localize("本单不积分", "PeltaLin.PaymentModule"), IconFont.CardPoints)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void OnCheckedChanged()
        {
            // The context field is an int, so checked is written as 1 and unchecked as 0.
            this.PaymentPageViewModel.Context.notNeedRewardPoint = this.IsChecked ? 1 : 0;
        }

        #endregion Methods
    }

    /// <summary>
    /// Lists the coupons already consumed by partial payments of the current order and starts the
    /// refund of selected coupons through an event. PaidTotalAmount shows the amount those coupons
    /// have paid.
    /// </summary>
    public class ConsumedCouponsViewModel : Bindable
    {
        #region Fields

        private decimal _paidTotalAmount;

        private PaymentPageViewModel _paymentPageViewModel;
        private PaymentCaculateContext _context;
        private ObservableCollection<ConsumedCouponViewModel> _consumedCoupons = new ObservableCollection<ConsumedCouponViewModel>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The read-only wrapper is created before the first fill so bindings attach to the same
        /// collection that RefreshConsumedCoupons later clears and refills. Passing false fills the
        /// list without asking the page to refresh discounts and payments.
        /// </summary>
        public ConsumedCouponsViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
        {
            _paymentPageViewModel = paymentPageViewModel;
            _context = context;
            this.ConsumedCoupons = new ReadOnlyObservableCollection<ConsumedCouponViewModel>(_consumedCoupons);
            this.StartRefundCommand = new RelayCommand(StartRefund);
            RefreshConsumedCoupons(false);
        }

        #endregion Constructors

        #region Properties

        public ReadOnlyObservableCollection<ConsumedCouponViewModel> ConsumedCoupons { get; private set; }

        public decimal PaidTotalAmount
        {
            get { return _paidTotalAmount; }
            private set
            {
                _paidTotalAmount = value;
                this.RaiseNotifyPropertyChanged("PaidTotalAmount");
            }
        }

        public ICommand StartRefundCommand { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Callback run for a promotion coupon being cancelled. It returns (true, empty) when the
        /// argument is null or the context allows refunding that coupon's pending order, and
        /// otherwise (false, message).
        /// </summary>
        private Tuple<bool, string> CheckPromotionCouponsOnCancelingCallback(PendingOrderPromotionCouponCost pendingOrderPromotionCouponCost)
        {
            if (pendingOrderPromotionCouponCost != null)
            {
                if (!_context.CheckRefundCouponItemEnable(pendingOrderPromotionCouponCost.PendingOrderUid))
                {
                    return new Tuple<bool, string>(false, "券已部分支付，不支持退券！");
                }
            }
            return new Tuple<bool, string>(true, string.Empty);
        }

        /// <summary>
        /// Callback run for a third-party coupon being cancelled. It finds the consumed entry with
        /// the same Code and asks the context about its pending order. A null argument or a code
        /// that matches no consumed coupon passes with (true, empty).
        /// </summary>
        private Tuple<bool, string> CheckThirdCouponInfosOnCancelingCallback(ThirdCouponInfo thirdCouponInfo)
        {
            if (thirdCouponInfo!=null)
            {
                var orderThirdCouponInfo = ConsumedCoupons.Where(o => o.OrderThirdCouponInfo != null).Select(o => o.OrderThirdCouponInfo).FirstOrDefault(o => o.Code == thirdCouponInfo.Code);
                if (orderThirdCouponInfo != null)
                {
                    if (!_context.CheckRefundCouponItemEnable(orderThirdCouponInfo.PendingOrderUid))
                    {
                        return new Tuple<bool, string>(false, "券已部分支付，不支持退券！");
                    }
                }
            }
            return new Tuple<bool, string>(true, string.Empty);
        }

        /// <summary>
        /// Stops with a message when the context disallows coupon refunds. Otherwise it passes
        /// every consumed coupon, converted to the types the event expects, together with the two
        /// veto callbacks. After RaiseEvent returns it reads arg.CancelThirdCouponInfos and
        /// arg.CancelPromotionCoupons from the same object.
        /// </summary>
        private void StartRefund()
        {
            if (!_context.CheckRefundCouponEnable())
            {
                Controller?.ShowMessage("不支持退券！");
                return;
            }
            var thirdCouponInfos = ConsumedCoupons.Where(o => o.OrderThirdCouponInfo != null).Select(o=>o.OrderThirdCouponInfo).ToList();
            var promotionCoupons = ConsumedCoupons.Where(o => o.PendingOrderCouponCost != null).Select(o => o.PendingOrderCouponCost).ToList();

            // ThirdCouponInfos and PromotionCoupons are deferred LINQ Select queries, so each
            // enumeration converts the entries again and produces new objects.
            var arg = new RequestFastConsumeCouponListViewEventArgs
            {
                ThirdCouponInfos = thirdCouponInfos.Select(T=> ConvertOrderThirdCouponInfoToThirdCouponInfo(T)),
                PromotionCoupons = promotionCoupons.Select(T=> this.ConvertOrderCouponCostToOrderPromotionCouponCost(T)),
                CheckPromotionCouponsOnCanceling = CheckPromotionCouponsOnCancelingCallback,
                CheckThirdCouponInfosOnCanceling = CheckThirdCouponInfosOnCancelingCallback
            };

            new RequestFastConsumeCouponListViewEvent().RaiseEvent(arg);



            // Reports success and closes the refund dialog and the payment window only when at
            // least one coupon of either kind was cancelled; null lists count as none. The
            // null-conditional calls skip the UI steps when the page has no controller.
            if (arg.CancelThirdCouponInfos?.Any() == true || arg.CancelPromotionCoupons?.Any()==true)
            {
                Controller?.ShowMessage("退券成功！");
                Controller?.ClosePaidPaymentsRefundDialog();
                Controller?.ClosePaymentMainWindow();
                _paymentPageViewModel.RefreshPromotion();
            }
            //通知后台
            new PeltaLin.Domain.Events.HostClientEvent().RaiseEvent(new HostClientEventArgs()
            {
                AtionType = Domain.Events.HostClientEventAtionType.PaymentRefundCoupon,
                CancelThirdCouponInfos = arg.CancelThirdCouponInfos,
                CancelPromotionCoupons = arg.CancelPromotionCoupons,
                PromotionCoupons = promotionCoupons.Select(o=>this.ConvertOrderCouponCostToOrderPromotionCouponCost(o)),
                IsCancelCouponSuccessful = true
            });
        }

        /// <summary>
        /// Rebuilds the list from the context's PartialPaidInfo, third-party coupons first and then
        /// promotion coupons. With no PartialPaidInfo the list ends up empty and PaidTotalAmount
        /// becomes zero. When the flag is true, the page also recalculates discounts and payments
        /// afterwards.
        /// </summary>
        internal void RefreshConsumedCoupons(bool refreshOrderDiscountAndPayments)
        {
            _consumedCoupons.Clear();
            foreach (var orderThirdCouponInfo in _context.PartialPaidInfo?.OrderThirdCouponInfos ?? new List<OrderThirdCouponInfo>())
            {
                _consumedCoupons.Add(new ConsumedCouponViewModel(this, orderThirdCouponInfo));
            }
            foreach (var pendingOrderCouponCost in _context.PartialPaidInfo?.PeltalinCouponInfos ?? new List<PendingOrderCouponCost>())
            {
                _consumedCoupons.Add(new ConsumedCouponViewModel(this, pendingOrderCouponCost));
            }
            PaidTotalAmount = _context?.PartialPaidInfo?.CouponPaidAmount ?? decimal.Zero;
            if (refreshOrderDiscountAndPayments)
            {
                _paymentPageViewModel.RefreshOrderDiscountAndPayments(null);
            }
        }

        /// <summary>
        /// Maps a stored third-party coupon to the type the coupon-list event uses, and returns
        /// null for null input. The stored CommonCouponItem is deserialized from JSON.
        /// PromotionGroupUid becomes PromotionComboGroupUid, and UseScanAndConsumeMode is true only
        /// for the stored value 1, so 0 or 2 both give false.
        /// </summary>
        private ThirdCouponInfo ConvertOrderThirdCouponInfoToThirdCouponInfo(OrderThirdCouponInfo orderThirdCouponInfo)
        {
            ThirdCouponInfo thirdCouponInfo = null;
            if (orderThirdCouponInfo == null)
            {
                return thirdCouponInfo;
            }
            thirdCouponInfo = new ThirdCouponInfo
            {
                Caption = orderThirdCouponInfo.Caption,
                Code = orderThirdCouponInfo.Code,
                MaxConsume = orderThirdCouponInfo.MaxConsume,
                MinConsume = orderThirdCouponInfo.MinConsume,
                PaymethodCode = orderThirdCouponInfo.PaymethodCode,
                PromotionComboGroupUid = orderThirdCouponInfo.PromotionGroupUid,
                CashierUid = orderThirdCouponInfo.CashierUid,
                ConsumeDate = orderThirdCouponInfo.ConsumeDate,
                CommonCouponItem = orderThirdCouponInfo.CommonCouponItem.ToObject<CommonCouponItem>(),
                UseScanAndConsumeMode = orderThirdCouponInfo.UseScanAndConsumeMode == 1
            };
            return thirdCouponInfo;
        }

        /// <summary>
        /// Maps a stored promotion coupon cost to PendingOrderPromotionCouponCost, and returns null
        /// for null input. The coupon itself is deserialized from the JSON in PromotionCouponStr;
        /// the remaining fields are copied one to one.
        /// </summary>
        private PendingOrderPromotionCouponCost ConvertOrderCouponCostToOrderPromotionCouponCost(PendingOrderCouponCost couponCost)
        {
            PendingOrderPromotionCouponCost orderPromotionCouponCost = null;
            if (couponCost == null)
            {
                return orderPromotionCouponCost;
            }
            orderPromotionCouponCost = new PendingOrderPromotionCouponCost
            {
                PromotionCoupon = couponCost.PromotionCouponStr.ToObject<PromotionCoupon>(),
                PendingOrderUid = couponCost.PendingOrderUid,
                TableUId = couponCost.TableUid,
                CashierUid = couponCost.CashierUid,
                ConsumeDate = couponCost.ConsumeDate,
                ConsumeBatchId = couponCost.ConsumeBatchId,
                UnpaidAmount = couponCost.UnpaidAmount
            };
            return orderPromotionCouponCost;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Looked up on each access, so the coupon view model always uses the page's current
        /// controller, which may be null.
        /// </summary>
        private PaymentViewController Controller
        {
            get
            {
                return _paymentPageViewModel.Controller;
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// One consumed coupon in the refund list. It wraps either a third-party coupon or a promotion
    /// coupon cost, never both. The refund quantity is clamped to the coupon's range and kept in
    /// step with selection, and at most one coupon in the list is selected at a time.
    /// </summary>
    public class ConsumedCouponViewModel : Bindable
    {
        #region Fields

        private string _couponName;

        private int _minConsumedQuantity;

        private int _maxConsumedQuantity;

        private int _refundQuantity;

        private bool _isSelected;

        private PendingOrderCouponCost _pendingOrderCouponCost;
        private OrderThirdCouponInfo _orderThirdCouponInfo;

        private ConsumedCouponsViewModel _consumedCouponsViewModel;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Shared by both public constructors through this(), so SelectCommand exists whichever
        /// kind of coupon is wrapped.
        /// </summary>
        private ConsumedCouponViewModel()
        {
            this.SelectCommand = new RelayCommand(Select);
        }

        /// <summary>
        /// Third-party coupon: the name and the refund-quantity range come straight from the stored
        /// coupon info.
        /// </summary>
        public ConsumedCouponViewModel(ConsumedCouponsViewModel consumedCouponsViewModel, OrderThirdCouponInfo orderThirdCouponInfo)
            : this()
        {
            _orderThirdCouponInfo = orderThirdCouponInfo;
            _consumedCouponsViewModel = consumedCouponsViewModel;
            this.CouponName = this._orderThirdCouponInfo.Caption;
            this.MinConsumedQuantity = orderThirdCouponInfo.MinConsume;
            this.MaxConsumedQuantity = orderThirdCouponInfo.MaxConsume;
        }

        /// <summary>
        /// Promotion coupon: the name is taken from the deserialized coupon JSON only when that
        /// string is non-empty, otherwise CouponName stays null. The range is fixed at 0 to 1, so
        /// at most one unit can be refunded.
        /// </summary>
        public ConsumedCouponViewModel(ConsumedCouponsViewModel consumedCouponsViewModel, PendingOrderCouponCost pendingOrderCouponCost)
            : this()
        {
            _pendingOrderCouponCost = pendingOrderCouponCost;
            _consumedCouponsViewModel = consumedCouponsViewModel;
            if (!string.IsNullOrEmpty(_pendingOrderCouponCost.PromotionCouponStr))
            {
                var promotionCoupon = _pendingOrderCouponCost.PromotionCouponStr.ToObject<PromotionCoupon>();
                this.CouponName = promotionCoupon.Name;
            }
            this.MinConsumedQuantity = 0;
            this.MaxConsumedQuantity = 1;
        }

        #endregion Constructors

        #region Properties

        public string CouponName
        {
            get { return _couponName; }
            private set
            {
                _couponName = value;
                this.RaiseNotifyPropertyChanged("CouponName");
            }
        }

        public int MinConsumedQuantity
        {
            get { return _minConsumedQuantity; }
            private set
            {
                _minConsumedQuantity = value;
                this.RaiseNotifyPropertyChanged("MinConsumedQuantity");
            }
        }

        public int MaxConsumedQuantity
        {
            get { return _maxConsumedQuantity; }
            private set
            {
                _maxConsumedQuantity = value;
                this.RaiseNotifyPropertyChanged("MaxConsumedQuantity");
            }
        }

        /// <summary>
        /// Clamps to the range, for example with Min 0 and Max 3, 5 becomes 3 and -1 becomes 0. A
        /// non-zero quantity selects the coupon, and zero on a selected coupon deselects it, both
        /// through Select, which also clears the other coupons. With Max 0, selecting sets the
        /// quantity to 1, the clamp turns it back to 0, and that 0 deselects the coupon again.
        /// </summary>
        public int RefundQuantity
        {
            get { return _refundQuantity; }
            set
            {
                if (value < MinConsumedQuantity)
                {
                    value = MinConsumedQuantity;
                }
                else if (value > MaxConsumedQuantity)
                {
                    value = MaxConsumedQuantity;
                }
                _refundQuantity = value;
                if (_refundQuantity == 0 && this.IsSelected)
                {
                    this.Select();
                }
                else if (_refundQuantity > 0 && !this.IsSelected)
                {
                    this.Select();
                }
                this.RaiseNotifyPropertyChanged("RefundQuantity");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            // Deselecting writes zero straight to the field, without going through the clamping
            // setter. Selecting with quantity zero assigns 1 through RefundQuantity, where it is
            // clamped. By then _isSelected is already true, so that setter does not call Select
            // again.
            private set
            {
                _isSelected = value;
                if (!_isSelected)
                {
                    _refundQuantity = 0;
                    this.RaiseNotifyPropertyChanged("RefundQuantity");
                }
                else if (this.RefundQuantity == 0)
                {
                    this.RefundQuantity = 1;
                }
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        public ICommand SelectCommand { get; private set; }

        public PendingOrderCouponCost PendingOrderCouponCost { get { return _pendingOrderCouponCost; } }

        public OrderThirdCouponInfo OrderThirdCouponInfo { get { return _orderThirdCouponInfo; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears every other coupon, then toggles this one, so at most one coupon is ever
        /// selected. Running it on the selected coupon leaves none selected and its quantity at
        /// zero.
        /// </summary>
        private void Select()
        {
            foreach (var consumedCoupon in _consumedCouponsViewModel.ConsumedCoupons)
            {
                if (consumedCoupon != this)
                {
                    consumedCoupon.IsSelected = false;
                }
            }
            this.IsSelected = !this.IsSelected;
        }

        public bool Refund(out string message)
        {
            message = string.Empty;
            return true;
        }

        #endregion Methods
    }
}
