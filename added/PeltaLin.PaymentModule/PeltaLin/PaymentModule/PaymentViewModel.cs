using System;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// One payment method on the payment page (cash, member balance, card, scan code ...): selecting it adds
    /// its IPayment to the page and the calculation context, the requested amount is calculated by the
    /// payment against the context, and DoPay runs the payment when the page pays.
    /// Written from its callers (the view models deriving from it and the payment page); the refund
    /// counterpart is RefundViewModel.
    /// </summary>
    public partial class PaymentViewModel : Bindable
    {
        private string _icon;
        private bool _visible = true;
        private bool _isFocusItem;
        private decimal? _requestPayAmount;
        private decimal _payAmount;
        private decimal _changeAmount;
        private bool _canUserSetRequestPayAmount = true;
        private PayStatus _payStatus;
        private string _progressMessage;

        public PaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
        {
            if (pageViewModel == null) { throw new ArgumentNullException(nameof(pageViewModel)); }
            if (context == null) { throw new ArgumentNullException(nameof(context)); }
            if (payment == null) { throw new ArgumentNullException(nameof(payment)); }
            PaymentPageViewModel = pageViewModel;
            Context = context;
            Payment = payment;
            SelectCommand = new ActionCommand(() => SelectPayment());
            UnselectCommand = new ActionCommand(() => UnselectPayment());
            ConfirmPayAmountCommand = new ActionCommand(() => ConfirmPayAmount());
            ReviewCommand = new ActionCommand(() => ReviewPayment(null));
        }

        public PaymentPageViewModel PaymentPageViewModel { get; }

        public PaymentCaculateContext Context { get; }

        public IPayment Payment { get; }

        public PaymentViewController Controller => PaymentPageViewModel.Controller;

        /// <summary>The alerts and loading windows of the payment window (the controller's).</summary>
        public PeltaLin.UIKit.Controls.IMessageController MessageController => Controller?.MessageController;

        public virtual IViewCommand SelectCommand { get; }

        public virtual IViewCommand UnselectCommand { get; }

        public virtual IViewCommand ConfirmPayAmountCommand { get; }

        public IViewCommand ReviewCommand { get; }

        /// <summary>
        /// ShowDialog: the method takes its amount in a dialog (deposit, card), so a second click reviews
        /// the payment instead of unselecting it.
        /// </summary>
        public PaymentSelectionMode SelectionMode { get; protected set; }

        /// <summary>The place of the method in the page's list of payments.</summary>
        public int OrderNumber { get; set; }

        public virtual string PaymentName => Payment.PaymentName;

        public int PaymentCode => Payment.GetPaymentCode();

        public string Icon
        {
            get { return _icon; }
            set { _icon = value; RaiseNotifyPropertyChanged(nameof(Icon)); }
        }

        /// <summary>A method that can't be used for this order (e.g. no balance) is hidden from the list.</summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; RaiseNotifyPropertyChanged(nameof(Visible)); }
        }

        public bool IsFocusItem
        {
            get { return _isFocusItem; }
            set { _isFocusItem = value; RaiseNotifyPropertyChanged(nameof(IsFocusItem)); }
        }

        /// <summary>Payments with nothing to call outside (cash, member balance) are only recorded.</summary>
        public virtual bool IsRecordPayment => !(Payment is IPaymentCallable);

        public bool CanUserSetRequestPayAmount
        {
            get { return _canUserSetRequestPayAmount; }
            protected set { _canUserSetRequestPayAmount = value; RaiseNotifyPropertyChanged(nameof(CanUserSetRequestPayAmount)); }
        }

        public bool IsSelected => PaymentPageViewModel.SelectedPayments != null && PaymentPageViewModel.SelectedPayments.Contains(this);

        /// <summary>The amount the cashier asks this method to take (for cash: what the customer hands over).</summary>
        public virtual decimal? RequestPayAmount
        {
            get { return _requestPayAmount; }
            set { _requestPayAmount = value; RaiseNotifyPropertyChanged(nameof(RequestPayAmount)); }
        }

        /// <summary>Shows the requested amount again (the amount box puts back what the cashier may not change).</summary>
        public void RefreshRequestPayAmount()
        {
            RaiseNotifyPropertyChanged(nameof(RequestPayAmount));
        }

        /// <summary>The amount this method pays of the order after calculation.</summary>
        public decimal PayAmount
        {
            get { return _payAmount; }
            protected set { _payAmount = value; RaiseNotifyPropertyChanged(nameof(PayAmount)); }
        }

        public decimal ChangeAmount
        {
            get { return _changeAmount; }
            set { _changeAmount = value; RaiseNotifyPropertyChanged(nameof(ChangeAmount)); }
        }

        public decimal PayableAmount => Context.PayableAmount;

        public PayStatus PayStatus
        {
            get { return _payStatus; }
            protected set { _payStatus = value; RaiseNotifyPropertyChanged(nameof(PayStatus)); }
        }

        /// <summary>What the page shows of the payment's state while it runs ("支付中，请稍后..." ...).</summary>
        public string PayStatusDescription
        {
            get { return _payStatusDescription; }
            protected set { _payStatusDescription = value; RaiseNotifyPropertyChanged(nameof(PayStatusDescription)); }
        }

        private string _payStatusDescription;

        public string ProgressMessage
        {
            get { return _progressMessage; }
            protected set { _progressMessage = value; RaiseNotifyPropertyChanged(nameof(ProgressMessage)); }
        }

        public virtual decimal RefundAmount => 0m;

        public virtual PaymentRefundMode PaymentRefundMode => Context.PaymentRefundMode;

        #region selection

        /// <summary>
        /// Selects this method: the context must accept the payment (OnSelectPayment); in single payment mode
        /// the other selections are cleared first, and the oldest one is dropped when the multi-payment
        /// limit is reached.
        /// </summary>
        public bool SelectPayment()
        {
            if (IsSelected)
            {
                return true;
            }
            var selected = PaymentPageViewModel.SelectedPayments;
            if (PaymentPageViewModel.UseSinglePaymentMode)
            {
                PaymentPageViewModel.ClearSelectedPayments();
            }
            else if (selected.Count >= PaymentPageViewModel.MaxMultiplePaymentCount)
            {
                selected.FirstOrDefault()?.UnselectPayment();
            }
            if (!OnSelectPayment())
            {
                RaiseNotifyPropertyChanged(nameof(IsSelected));
                return false;
            }
            if (!selected.Contains(this))
            {
                selected.Add(this);
            }
            string msg;
            if (!InitRequestPayAmount(out msg) && !string.IsNullOrEmpty(msg))
            {
                Controller?.ShowMessage(msg);
            }
            OnPaymentSelected();
            RaiseNotifyPropertyChanged(nameof(IsSelected));
            return true;
        }

        protected virtual bool OnSelectPayment()
        {
            string msg;
            if (Context.OnPaymentSelected(Payment, out msg))
            {
                return true;
            }
            string removeMsg;
            Context.OnRemovePayment(Payment, out removeMsg);
            if (!string.IsNullOrEmpty(msg))
            {
                Controller?.ShowMessage(msg);
            }
            return false;
        }

        protected virtual void OnPaymentSelected()
        {
        }

        public bool UnselectPayment()
        {
            if (!OnUnselectPayment())
            {
                return false;
            }
            PaymentPageViewModel.SelectedPayments.Remove(this);
            RequestPayAmount = null;
            PayAmount = 0m;
            ChangeAmount = 0m;
            RaiseNotifyPropertyChanged(nameof(IsSelected));
            return true;
        }

        protected virtual bool OnUnselectPayment()
        {
            string msg;
            Context.OnRemovePayment(Payment, out msg);
            return true;
        }

        /// <summary>
        /// The request amount starts at what is still owed: the payable amount less what the other selected
        /// methods pay.
        /// </summary>
        protected virtual bool InitRequestPayAmount(out string msg)
        {
            msg = string.Empty;
            var owed = Context.PayableAmount - PaymentPageViewModel.GetPaidAmount(this, true);
            RequestPayAmount = owed < 0 ? 0m : owed;
            return ConfirmPayAmount(out msg);
        }

        #endregion

        #region amounts

        /// <summary>
        /// Checks the requested amount: it must be set and not negative; a full check (before paying) also
        /// needs a calculated payment.
        /// </summary>
        public virtual bool CheckRequestPayAmount(out string msg, bool fullCheck)
        {
            msg = string.Empty;
            if (!RequestPayAmount.HasValue)
            {
                msg = "请输入支付金额！".Localize();
                return false;
            }
            if (RequestPayAmount.Value < 0)
            {
                msg = "支付金额不能小于0！".Localize();
                return false;
            }
            if (fullCheck && PayAmount == 0m && Context.PayableAmount > 0m)
            {
                msg = "支付金额不能为0！".Localize();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calculates this payment for the requested amount: the context takes the request, the payment
        /// works out its pay amount (and change for cash), and the page refreshes what is still owed.
        /// </summary>
        public virtual bool ConfirmPayAmount(out string msg)
        {
            if (!CheckRequestPayAmount(out msg, false))
            {
                return false;
            }
            Context.RequestPayAmount = RequestPayAmount ?? 0m;
            Context.FullCheck = false;
            var ok = Payment.Caculate(Context, out msg);
            PayAmount = Payment.PayAmount;
            ChangeAmount = Context.ChangeAmount;
            string changedMsg;
            Context.OnPayableAmountChanged(Payment, out changedMsg);
            PaymentPageViewModel.ChangeAmount = Context.ChangeAmount;
            PaymentPageViewModel.RefreshNeedPayAmount();
            return ok;
        }

        /// <summary>Confirms the requested amount and shows why when it is refused.</summary>
        public bool ConfirmPayAmount()
        {
            string msg;
            var ok = ConfirmPayAmount(out msg);
            if (!ok && !string.IsNullOrEmpty(msg))
            {
                Controller?.ShowMessage(msg);
            }
            return ok;
        }

        public virtual bool ReviewPayment(object state)
        {
            string msg;
            return CheckRequestPayAmount(out msg, true);
        }

        #endregion

        #region paying

        protected internal virtual void StartDoPayDataReport()
        {
        }

        protected internal virtual void EndDoPayDataReport()
        {
        }

        /// <summary>
        /// Runs the payment: a callable payment (card, scan code, pay device) is called and reports its
        /// progress; a record payment is paid once calculated.
        /// </summary>
        protected internal virtual bool DoPay()
        {
            var callable = Payment as IPaymentCallable;
            if (callable == null)
            {
                PayStatus = PayStatus.Paid;
                return true;
            }
            var ok = callable.DoPay(ShowProgressStep);
            PayStatus = callable.PayStatus;
            return ok;
        }

        protected internal virtual bool DoPayWaiting()
        {
            return true;
        }

        protected internal virtual bool DoCancelPay()
        {
            var callable = Payment as IPaymentCallable;
            if (callable == null)
            {
                PayStatus = PayStatus.Canceled;
                return true;
            }
            var ok = callable.DoRefund(ShowProgressStep);
            PayStatus = callable.PayStatus;
            return ok;
        }

        /// <summary>The cashier confirms by hand that the payment went through (e.g. on a pay device).</summary>
        protected internal virtual bool DoManualCompletion(string transactionNo)
        {
            PayStatus = PayStatus.ManualCompleted;
            return true;
        }

        protected virtual void ShowProgressStep(ProgressStep step)
        {
            if (step != null)
            {
                ProgressMessage = step.Message;
            }
        }

        /// <summary>
        /// Takes the payment's share of the order as the calculation left it (after a member, card or
        /// coupon change): what is still to pay of the order less what the other payments took.
        /// </summary>
        protected internal virtual void UpdatePaymentContext()
        {
            PayAmount = Payment.PayAmount;
            RaiseNotifyPropertyChanged(nameof(PayableAmount));
        }

        /// <summary>Works out the page's discounts, payments and what is still to pay again (after a paid payment was refunded ...).</summary>
        public static void Refresh(PaymentPageViewModel paymentPageViewModel)
        {
            if (paymentPageViewModel == null)
            {
                return;
            }
            paymentPageViewModel.RefreshOrderDiscountAndPayments();
            paymentPageViewModel.RefreshNeedPayAmount();
        }

        /// <summary>The module's localized text (the payment view models show their messages through it).</summary>
        protected static string Localize(string text)
        {
            return text.Localize("PeltaLin.PaymentModule");
        }

        internal virtual void Reset()
        {
            PayStatus = PayStatus.Normal;
            ProgressMessage = null;
        }

        #endregion

        public override string ToString()
        {
            return PaymentName;
        }
    }
}
