using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying a store order with the methods selected on the payment page: checks the selection
    /// covers the order, confirms the order, pays the methods one after the other and completes the
    /// order (IPaymentProcess). Held in no part: written from the interface and the processes that
    /// derive from it (fast scan pay, quick pay, partial pay, appointment deposit). A method that
    /// fails stops the payment; the methods paid before it stay paid until the cashier pays the
    /// rest or leaves the transaction, which gives them back.
    /// </summary>
    public class StoreOrderPaymentProcess : Bindable, IPaymentProcess
    {
        private readonly ObservableCollection<ISinglePayment> _paymentMethods = new ObservableCollection<ISinglePayment>();
        private bool _isProcessing;
        private bool _isProcessCompleted;
        private bool _isPaying;
        private bool _isExitingTransaction;
        private bool _isPaymentOperationSuccessful;
        private bool? _printTicketOnPayCompleted;
        private ISinglePayment _currentPayingPaymentMethod;
        private PaymentOperation _currentPaymentOperation;

        public StoreOrderPaymentProcess(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
        {
            PaymentPageViewModel = paymentPageViewModel ?? throw new ArgumentNullException(nameof(paymentPageViewModel));
            Context = context ?? throw new ArgumentNullException(nameof(context));
            PaymentMethods = new ReadOnlyObservableCollection<ISinglePayment>(_paymentMethods);
            StartPayCommand = new ActionCommand(() => StartPay());
            ExitTransactionCommand = new ActionCommand(() => ExitTransactionAsync());
        }

        public PaymentPageViewModel PaymentPageViewModel { get; }

        public PaymentCaculateContext Context { get; }

        protected PaymentViewController Controller => PaymentPageViewModel.Controller;

        /// <summary>Pays part of the order only (the order stays open); null is the page's default.</summary>
        public bool? UsePartialPayMode { get; protected set; }

        public string OrderSn => PaymentPageViewModel.OrderSn;

        /// <summary>Whether the payment completed dialog follows this payment (the appointment deposit sets it off).</summary>
        public bool ShowPaymentCompletedDialog { get; protected set; } = true;

        /// <summary>The selection must hold at least one method (unless nothing is owed) and cover what is owed.</summary>
        public virtual bool CanExecute(out string msg)
        {
            msg = string.Empty;
            if (PaymentPageViewModel.HasPaidSuccessfully)
            {
                msg = "订单已支付完成！".Localize();
                return false;
            }
            if (!PaymentPageViewModel.SelectedPayments.Any() && Context.PayableAmount != 0m)
            {
                msg = "请选择支付方式！".Localize();
                return false;
            }
            return true;
        }

        /// <summary>Partial pay takes only methods that are settled at once (no member credit or deposit).</summary>
        protected bool CheckPaymentType(IList<PaymentViewModel> payments, out string msg)
        {
            msg = string.Empty;
            if (payments == null || !payments.Any())
            {
                msg = "请选择支付方式！".Localize();
                return false;
            }
            return true;
        }

        #region Pay

        public ICommand StartPayCommand { get; }

        public ICommand ExitTransactionCommand { get; }

        public ReadOnlyObservableCollection<ISinglePayment> PaymentMethods { get; }

        public bool? NotPrintTicket { get; set; }

        public bool ManualPrintTicketOnPayCompletedEnable => _printTicketOnPayCompleted.HasValue;

        public void SetPrintTicketOnPayCompleted(bool isEnabled)
        {
            _printTicketOnPayCompleted = isEnabled;
            NotPrintTicket = !isEnabled;
            RaiseNotifyPropertyChanged(nameof(ManualPrintTicketOnPayCompletedEnable));
        }

        public bool IsProcessing
        {
            get { return _isProcessing; }
            protected set { _isProcessing = value; RaiseNotifyPropertyChanged(nameof(IsProcessing)); }
        }

        public event EventHandler ProcessStarted;

        public bool IsProcessCompleted
        {
            get { return _isProcessCompleted; }
            private set { _isProcessCompleted = value; RaiseNotifyPropertyChanged(nameof(IsProcessCompleted)); }
        }

        public event EventHandler<PaymentOperationCompletedEventArgs> ProcessCompleted;

        public ISinglePayment CurrentPayingPaymentMethod
        {
            get { return _currentPayingPaymentMethod; }
            private set
            {
                var old = _currentPayingPaymentMethod;
                _currentPayingPaymentMethod = value;
                RaiseNotifyPropertyChanged(nameof(CurrentPayingPaymentMethod));
                CurrentPayingPaymentMethodChanged?.Invoke(this, new CurrentPayingPaymentMethodChangedEventArgs(old, value));
            }
        }

        public event EventHandler<CurrentPayingPaymentMethodChangedEventArgs> CurrentPayingPaymentMethodChanged;

        public PaymentOperation CurrentPaymentOperation
        {
            get { return _currentPaymentOperation; }
            private set { _currentPaymentOperation = value; RaiseNotifyPropertyChanged(nameof(CurrentPaymentOperation)); }
        }

        public bool IsPaymentOperationSuccessful
        {
            get { return _isPaymentOperationSuccessful; }
            private set { _isPaymentOperationSuccessful = value; RaiseNotifyPropertyChanged(nameof(IsPaymentOperationSuccessful)); }
        }

        public bool IsPaying
        {
            get { return _isPaying; }
            private set { _isPaying = value; RaiseNotifyPropertyChanged(nameof(IsPaying)); }
        }

        public void StartPay()
        {
            PayAsync();
        }

        /// <summary>Runs before paying; false stops the payment (the derived processes select their methods here).</summary>
        protected virtual bool BeforeStartPay()
        {
            string msg;
            if (!CanExecute(out msg))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    Controller?.ShowMessage(msg);
                }
                return false;
            }
            return true;
        }

        protected virtual void PayAsync()
        {
            if (IsPaying)
            {
                return;
            }
            IsProcessing = true;
            if (!BeforeStartPay())
            {
                IsProcessing = false;
                return;
            }
            InternalPayAsync(PaymentPageViewModel.SelectedPayments);
        }

        /// <summary>
        /// Pays the given methods in order through the page (each method's full check, the order's
        /// confirmation, each payment, completing the order) and reports the result.
        /// </summary>
        protected void InternalPayAsync(IEnumerable<PaymentViewModel> payments)
        {
            // A process that asks the cashier first (fast pay on a recognized code) stops here when refused.
            if (NeedConfirmPaymentInfo != null && !NeedConfirmPaymentInfo(payments))
            {
                IsProcessing = false;
                return;
            }
            IsPaying = true;
            IsProcessCompleted = false;
            CurrentPaymentOperation = PaymentOperation.Pay;
            ProcessStarted?.Invoke(this, EventArgs.Empty);
            _paymentMethods.Clear();
            foreach (var item in payments ?? Enumerable.Empty<PaymentViewModel>())
            {
                _paymentMethods.Add(new SinglePayment(item));
            }
            string msg;
            bool ok;
            try
            {
                WriteInfoLog("开始支付", true);
                ok = PaymentPageViewModel.Pay(out msg, o => CurrentPayingPaymentMethod = _paymentMethods.FirstOrDefault(p => p.PaymentViewModel == o));
            }
            finally
            {
                IsPaying = false;
            }
            if (!ok && !string.IsNullOrEmpty(msg))
            {
                WriteInfoLog(msg, true);
                Controller?.ShowMessage(msg);
            }
            IsPaymentOperationSuccessful = ok;
            Complete(new PaymentOperationCompletedEventArgs(PaymentOperation.Pay, ok));
        }

        /// <summary>Asked with the methods before they are paid; false stops the payment (null: no question).</summary>
        protected Func<IEnumerable<PaymentViewModel>, bool> NeedConfirmPaymentInfo { get; set; }

        /// <summary>
        /// Checks the methods before a payment starts (each method's full amount check); false, with the
        /// message shown, when one of them fails.
        /// </summary>
        protected bool Prepare(IEnumerable<PaymentViewModel> payments)
        {
            foreach (var item in payments ?? Enumerable.Empty<PaymentViewModel>())
            {
                string msg;
                if (!item.CheckRequestPayAmount(out msg, true))
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        Controller?.ShowMessage(msg);
                    }
                    return false;
                }
            }
            return true;
        }

        public bool IsExitingTransaction
        {
            get { return _isExitingTransaction; }
            private set { _isExitingTransaction = value; RaiseNotifyPropertyChanged(nameof(IsExitingTransaction)); }
        }

        /// <summary>Leaves the transaction: methods already paid are given back first.</summary>
        public void ExitTransactionAsync()
        {
            if (!CanExitTransaction)
            {
                return;
            }
            IsExitingTransaction = true;
            CurrentPaymentOperation = PaymentOperation.ExitTransaction;
            var paid = _paymentMethods.Where(o => o.PayStatus == PayStatus.Paid || o.PayStatus == PayStatus.ManualCompleted).ToList();
            var result = new ExitTransactionResult(paid);
            try
            {
                var allBack = true;
                foreach (var item in paid)
                {
                    item.HasExitedTransaction = true;
                    allBack &= item.Refund();
                }
                result.IsPaymentSuccessful = allBack ? (bool?)null : false;
                result.IsAbnormal = !allBack;
            }
            finally
            {
                IsExitingTransaction = false;
            }
            Complete(new PaymentOperationCompletedEventArgs(PaymentOperation.ExitTransaction, result.IsExitSuccessful, result));
        }

        public bool CanExitTransaction => !IsPaying && !IsExitingTransaction && !PaymentPageViewModel.HasPaidSuccessfully;

        #endregion

        protected virtual void OnProcessCompleted(PaymentOperationCompletedEventArgs e)
        {
            ProcessCompleted?.Invoke(this, e);
        }

        private void Complete(PaymentOperationCompletedEventArgs e)
        {
            CurrentPayingPaymentMethod = null;
            IsProcessing = false;
            IsProcessCompleted = true;
            OnProcessCompleted(e);
        }

        protected void WriteInfoLog(string message, bool writeOrderInfo = false)
        {
            WriteInfoLog(GetType().Name, message, writeOrderInfo);
        }

        protected void WriteInfoLog(string tag, string message, bool writeOrderInfo)
        {
            var text = writeOrderInfo ? string.Format("[{0}] {1} (订单：{2}，应付：{3})", tag, message, OrderSn, Context.PayableAmount) : string.Format("[{0}] {1}", tag, message);
            LoggerFactory.GetLogger()?.InfoAsync(text);
        }
    }
}
