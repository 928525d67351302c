using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The payment page of one order (or the refund page of one paid order): the payment methods offered
    /// for the entrance, the ones selected, the amounts still owed, and starting the payment or refund.
    /// Written from its callers in this module; the parts that need one screen component each are in
    /// the PaymentPageViewModel.*.cs files beside this one.
    /// </summary>
    public partial class PaymentPageViewModel : Bindable
    {
        private ObservableCollection<PaymentViewModel> _selectedPayments = new ObservableCollection<PaymentViewModel>();
        private List<PaymentViewModel> _allPayments = new List<PaymentViewModel>();
        private bool _useSinglePaymentMode = true;
        private bool _allowEnableMultiPaymentMode = true;
        private decimal _changeAmount;
        private decimal _needPayAmount;
        private decimal _needRefundAmount;
        private bool _hasPaidSuccessfully;

        public PaymentPageViewModel(PaymentEntrance entrance, PaymentCaculateContext context)
            : this(entrance, context, context as IPaymentRefundCaculateContext)
        {
            if (context == null) { throw new ArgumentNullException(nameof(context)); }
        }

        public PaymentPageViewModel(PaymentEntrance entrance, IPaymentRefundCaculateContext refundContext)
            : this(entrance, refundContext as PaymentCaculateContext, refundContext)
        {
            if (refundContext == null) { throw new ArgumentNullException(nameof(refundContext)); }
        }

        private PaymentPageViewModel(PaymentEntrance entrance, PaymentCaculateContext context, IPaymentRefundCaculateContext refundContext)
        {
            Entrance = entrance;
            Context = context;
            RefundContext = refundContext;
            IsRefundMode = context == null || entrance == PaymentEntrance.Refund;
            if (context != null)
            {
                _useSinglePaymentMode = context.UseSinglePayMode;
            }
            StartPayCommand = new ActionCommand(() => StartPay());
            StartRefundCommand = new ActionCommand(() => StartRefund());
        }

        #region order

        public PaymentEntrance Entrance { get; }

        public PaymentCaculateContext Context { get; }

        public IPaymentRefundCaculateContext RefundContext { get; }

        private PaymentViewController _controller;

        /// <summary>The screen side of the page; it is told which page it serves.</summary>
        public PaymentViewController Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;
                if (value != null)
                {
                    value.PaymentPageViewModel = this;
                }
            }
        }

        public bool IsRefundMode { get; }

        public string OrderSn => Context?.GetOrderSN() ?? (RefundContext as IOrderInfo)?.GetOrderSN();

        public decimal OrderAmount => Context?.OrderAmount ?? 0m;

        public decimal OriginalAmount => Context?.GetOriginalAmount() ?? 0m;

        public decimal PayableAmount => Context?.PayableAmount ?? 0m;

        public decimal RefundAmount => RefundContext?.RefundAmount ?? 0m;

        /// <summary>What is still owed after the selected methods: payable less their pay amounts.</summary>
        public decimal NeedPayAmount
        {
            get { return _needPayAmount; }
            private set { _needPayAmount = value; RaiseNotifyPropertyChanged(nameof(NeedPayAmount)); }
        }

        public decimal NeedRefundAmount
        {
            get { return _needRefundAmount; }
            set { _needRefundAmount = value; RaiseNotifyPropertyChanged(nameof(NeedRefundAmount)); }
        }

        public decimal ChangeAmount
        {
            get { return _changeAmount; }
            set { _changeAmount = value; RaiseNotifyPropertyChanged(nameof(ChangeAmount)); }
        }

        /// <summary>Set when the page was closed; late callbacks of an old page then do nothing.</summary>
        public bool IsObsolete { get; private set; }

        public bool HasPaidSuccessfully
        {
            get { return _hasPaidSuccessfully; }
            private set { _hasPaidSuccessfully = value; RaiseNotifyPropertyChanged(nameof(HasPaidSuccessfully)); }
        }

        /// <summary>Whether the refund process started last (CurrentRefundProcess) refunded the order.</summary>
        public bool IsRefundSuccessful => CurrentRefundProcess?.IsRefundSuccessful ?? false;

        /// <summary>While set, changing a selection does not recalculate the other selected methods.</summary>
        public bool DisableAutoCalculate { get; set; }

        /// <summary>The page is shown as an embedded panel of the caller's screen (PaymentModuleProxy), not as its own window.</summary>
        public bool UsePaymentPanel { get; set; }

        #endregion

        #region payment methods

        public IEnumerable<PaymentViewModel> AllPayments => _allPayments;

        /// <summary>The methods shown: those the payment list shows (a package hides the methods it holds), still visible.</summary>
        public IEnumerable<PaymentViewModel> VisiblePayments => (_paymentMethodsViewModel?.VisiblePayments ?? _allPayments).Where(o => o.Visible).ToList();

        /// <summary>The selected payment methods (the till's own payment view models may hand the page a new list).</summary>
        public ObservableCollection<PaymentViewModel> SelectedPayments
        {
            get { return _selectedPayments; }
            set { _selectedPayments = value ?? new ObservableCollection<PaymentViewModel>(); RaiseNotifyPropertyChanged(nameof(SelectedPayments)); }
        }

        /// <summary>The refund methods the cashier chose: the refund method selector's list, which the refund process refunds.</summary>
        public ObservableCollection<RefundViewModel> SelectedRefundMethods => SelectRefundMethodViewModel.SelectedRefundMethods;

        public int MaxMultiplePaymentCount { get; set; } = 5;

        public int MaxMultipleRefundCount { get; set; } = 5;

        public bool UseSinglePaymentMode
        {
            get { return _useSinglePaymentMode; }
            private set { _useSinglePaymentMode = value; RaiseNotifyPropertyChanged(nameof(UseSinglePaymentMode)); }
        }

        public bool AllowEnableMultiPaymentMode
        {
            get { return _allowEnableMultiPaymentMode; }
            set { _allowEnableMultiPaymentMode = value; RaiseNotifyPropertyChanged(nameof(AllowEnableMultiPaymentMode)); }
        }

        public event EventHandler ModeChanged;

        /// <summary>
        /// Switches between single payment (one method pays all) and multi payment (split payments). Going
        /// back to single payment clears the selections; multi payment is refused when not allowed here.
        /// </summary>
        public bool ChangePaymentMode(bool useMultiPayment)
        {
            if (useMultiPayment && !AllowEnableMultiPaymentMode)
            {
                return false;
            }
            if (UseSinglePaymentMode == !useMultiPayment)
            {
                return true;
            }
            if (!useMultiPayment)
            {
                ClearSelectedPayments();
            }
            UseSinglePaymentMode = !useMultiPayment;
            if (Context != null)
            {
                Context.UseSinglePayMode = UseSinglePaymentMode;
            }
            ModeChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Sets the payment methods offered on the page (built by the page's payment list).</summary>
        internal void SetPayments(IEnumerable<PaymentViewModel> payments)
        {
            ClearSelectedPayments(true);
            _allPayments = (payments ?? Enumerable.Empty<PaymentViewModel>()).ToList();
            RaiseNotifyPropertyChanged(nameof(AllPayments));
            RaiseNotifyPropertyChanged(nameof(VisiblePayments));
            OnPaymentsChanged();
        }

        /// <summary>Sum of what the selected methods pay, leaving out <paramref name="exclude"/>.</summary>
        public decimal GetPaidAmount(PaymentViewModel exclude, bool includeCash = true)
        {
            if (Context != null)
            {
                return Context.GetPaidAmount(exclude?.Payment, includeCash);
            }
            return SelectedPayments.Where(o => o != exclude).Sum(o => o.PayAmount);
        }

        public decimal GetPaidAmount(IPayment exclude)
        {
            return Context?.GetPaidAmount(exclude, true) ?? 0m;
        }

        /// <summary>Unselects every selected method; with <paramref name="force"/> the list is emptied even when one refuses. True when none stays selected.</summary>
        public bool ClearSelectedPayments(bool force = false)
        {
            foreach (var item in SelectedPayments.ToList())
            {
                if (!item.UnselectPayment() && force)
                {
                    SelectedPayments.Remove(item);
                }
            }
            if (force && Context != null)
            {
                string msg;
                Context.OnClearPayments(out msg);
            }
            ChangeAmount = 0m;
            RefreshNeedPayAmount();
            return SelectedPayments.Count == 0;
        }

        internal void RefreshNeedPayAmount()
        {
            var owed = PayableAmount - GetPaidAmount((PaymentViewModel)null, true);
            NeedPayAmount = owed < 0 ? 0m : owed;
        }

        /// <summary>
        /// After a discount changed the payable amount, each selected method is calculated again in order so
        /// the split still adds up (unless auto calculation is off).
        /// </summary>
        public void RefreshOrderDiscountAndPayments(object sender = null)
        {
            RaiseNotifyPropertyChanged(nameof(PayableAmount));
            RaiseNotifyPropertyChanged(nameof(OrderAmount));
            if (!DisableAutoCalculate)
            {
                foreach (var item in SelectedPayments.ToList())
                {
                    if (ReferenceEquals(item, sender))
                    {
                        continue;
                    }
                    string msg;
                    item.ConfirmPayAmount(out msg);
                }
            }
            RefreshNeedPayAmount();
        }

        /// <summary>Runs the order's promotions again (customer or items changed) and refreshes the amounts.</summary>
        public void RefreshPromotion()
        {
            if (Context != null)
            {
                string msg;
                Context.ChangeCustomer(Context.Customer, true, out msg);
            }
            RefreshOrderDiscountAndPayments();
        }

        public void ResetPaymentSnapshot()
        {
            if (Context != null)
            {
                Context.PaymentSnapshot = null;
            }
        }

        #endregion

        #region page life

        public void PaymentPageLoaded()
        {
            if (Context != null)
            {
                string msg;
                if (!Context.InitOrderInfo(out msg) && !string.IsNullOrEmpty(msg))
                {
                    Controller?.ShowMessage(msg);
                }
            }
            if (!IsRefundMode)
            {
                // The payment list (PaymentMethodsViewModel) builds the entrance's methods from the payment settings.
                PaymentMethodsViewModel.Init();
                SetPayments(PaymentMethodsViewModel.AllPayments);
            }
            OnPaymentPageLoaded();
            RefreshNeedPayAmount();
        }

        partial void OnPaymentPageLoaded();

        partial void OnPaymentsChanged();

        /// <summary>The page can't be closed while a payment is under way or a paid method waits for the rest.</summary>
        public bool CanBeQuit(out string message)
        {
            message = string.Empty;
            if (IsRefundMode || HasPaidSuccessfully)
            {
                return true;
            }
            if (SelectedPayments.Any(o => o.PayStatus == PayStatus.Paying))
            {
                message = "正在支付中，请稍后...".Localize();
                return false;
            }
            if (SelectedPayments.Any(o => !o.IsRecordPayment && (o.PayStatus == PayStatus.Paid || o.PayStatus == PayStatus.ManualCompleted)))
            {
                message = "已有支付成功的支付方式，请完成支付或撤销后再退出！".Localize();
                return false;
            }
            return true;
        }

        public void OnPaymentPageClosed()
        {
            IsObsolete = true;
            if (!HasPaidSuccessfully && Context != null && SelectedPayments.Any())
            {
                string msg;
                Context.OnClearPayments(out msg);
            }
        }

        #endregion

        #region pay and refund

        public ICommand StartPayCommand { get; }

        public ICommand StartRefundCommand { get; }

        /// <summary>
        /// Pays the order with the selected methods: each must pass its full check and the split must cover
        /// the payable amount; then the context confirms, each method pays, and the context completes the
        /// order. A method that fails stops the payment with its message.
        /// </summary>
        public bool StartPay()
        {
            string msg;
            var ok = Pay(out msg);
            if (!ok && !string.IsNullOrEmpty(msg))
            {
                Controller?.ShowMessage(msg);
            }
            return ok;
        }

        internal bool Pay(out string msg, Action<PaymentViewModel> onPaying = null)
        {
            msg = string.Empty;
            if (Context == null || HasPaidSuccessfully)
            {
                return HasPaidSuccessfully;
            }
            if (!SelectedPayments.Any() && Context.PayableAmount != 0m)
            {
                msg = "请选择支付方式！".Localize();
                return false;
            }
            RefreshNeedPayAmount();
            if (NeedPayAmount > 0m)
            {
                msg = string.Format("还需支付{0}！".Localize(), NeedPayAmount);
                return false;
            }
            Context.FullCheck = true;
            try
            {
                foreach (var item in SelectedPayments)
                {
                    if (!item.CheckRequestPayAmount(out msg, true) || !item.Payment.Caculate(Context, out msg))
                    {
                        return false;
                    }
                }
            }
            finally
            {
                Context.FullCheck = false;
            }
            if (!Context.PayConfirmation(out msg) || !Context.OrderConfirmation(out msg))
            {
                return false;
            }
            foreach (var item in SelectedPayments)
            {
                if (item.PayStatus == PayStatus.Paid || item.PayStatus == PayStatus.ManualCompleted)
                {
                    continue;
                }
                onPaying?.Invoke(item);
                item.StartDoPayDataReport();
                var paid = item.DoPay();
                item.EndDoPayDataReport();
                if (!paid)
                {
                    msg = string.IsNullOrEmpty(item.ProgressMessage) ? string.Format("{0}支付失败！".Localize(), item.PaymentName) : item.ProgressMessage;
                    Context.OnPayFail(false);
                    return false;
                }
            }
            if (!Context.OnCompletedBefore(out msg) || !Context.OnCompleted(out msg))
            {
                return false;
            }
            HasPaidSuccessfully = true;
            return true;
        }

        /// <summary>
        /// Refunds the paid order through the page's refund process (DefaultRefundProcess: it checks the amounts,
        /// confirms the order, refunds the selected methods and completes the order, showing its own messages).
        /// The process runs while its waiting window is shown, so with a controller the result is known on return.
        /// </summary>
        public bool StartRefund()
        {
            if (RefundContext == null || IsRefundSuccessful)
            {
                return IsRefundSuccessful;
            }
            RefundProcess.RefundAsync();
            return IsRefundSuccessful;
        }

        #endregion
    }
}
