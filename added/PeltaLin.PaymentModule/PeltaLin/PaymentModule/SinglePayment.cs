using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// One selected payment method while the order is being paid: pays, cancels, refunds or is
    /// completed by hand, and tells the payment process and the pages what happened (ISinglePayment).
    /// Held in no part: written from the interface and its callers (the payment processes, the single
    /// and multi payment pages), beside SingleRefund which does the same for a refund method. The work
    /// itself is the payment view model's (DoPay, DoCancelPay, DoManualCompletion).
    /// </summary>
    public class SinglePayment : Bindable, ISinglePayment
    {
        private PaymentOperation _currentPaymentOperation;
        private bool _isPaymentOperationSuccessful;
        private bool _isPaying;
        private bool _isRefunding;
        private bool _isCanceling;
        private bool _isQueryingPayResult;
        private bool _isRepaying;
        private bool _isCompletingPaymentManually;

        public SinglePayment(PaymentViewModel paymentViewModel)
        {
            PaymentViewModel = paymentViewModel ?? throw new ArgumentNullException(nameof(paymentViewModel));
        }

        public bool HasExitedTransaction { get; set; }

        public PaymentViewModel PaymentViewModel { get; }

        public PayStatus PayStatus => PaymentViewModel.PayStatus;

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

        public event EventHandler RepayStarted;

        public event EventHandler PayResultReceived;

        public event EventHandler PayStarted;

        public event EventHandler<PaymentOperationCompletedEventArgs> PaymentOperationCompleted;

        public bool IsPaying
        {
            get { return _isPaying; }
            private set { _isPaying = value; RaiseNotifyPropertyChanged(nameof(IsPaying)); }
        }

        /// <summary>Pays with the method; a paid or hand-completed method is not paid twice.</summary>
        public void PayAsync()
        {
            if (IsPaying)
            {
                return;
            }
            if (PayStatus == PayStatus.Paid || PayStatus == PayStatus.ManualCompleted)
            {
                Complete(PaymentOperation.Pay, true);
                return;
            }
            IsPaying = true;
            CurrentPaymentOperation = PaymentOperation.Pay;
            PayStarted?.Invoke(this, EventArgs.Empty);
            bool ok;
            try
            {
                PaymentViewModel.StartDoPayDataReport();
                ok = PaymentViewModel.DoPay();
                PaymentViewModel.EndDoPayDataReport();
            }
            finally
            {
                IsPaying = false;
            }
            PayResultReceived?.Invoke(this, EventArgs.Empty);
            Complete(PaymentOperation.Pay, ok);
        }

        public bool IsSupportBatchRefund => PaymentViewModel.Payment is IBatchRefundable;

        /// <summary>Refunds together with the other methods of the same kind (only methods that allow it).</summary>
        public bool BatchRefund()
        {
            return IsSupportBatchRefund && Refund();
        }

        public bool IsRefunding
        {
            get { return _isRefunding; }
            private set { _isRefunding = value; RaiseNotifyPropertyChanged(nameof(IsRefunding)); }
        }

        /// <summary>Gives back what the method took (the cashier left the payment after it went through).</summary>
        public bool Refund()
        {
            IsRefunding = true;
            CurrentPaymentOperation = PaymentOperation.Refund;
            bool ok;
            try
            {
                ok = PaymentViewModel.DoCancelPay();
            }
            finally
            {
                IsRefunding = false;
            }
            Complete(PaymentOperation.Refund, ok);
            return ok;
        }

        public bool IsCanceling
        {
            get { return _isCanceling; }
            private set { _isCanceling = value; RaiseNotifyPropertyChanged(nameof(IsCanceling)); }
        }

        /// <summary>Stops a payment under way (a waiting scan code or card payment).</summary>
        public bool CancelPayment()
        {
            IsCanceling = true;
            CurrentPaymentOperation = PaymentOperation.CancelPayment;
            bool ok;
            try
            {
                var callable = PaymentViewModel.Payment as IPaymentCallable;
                ok = callable == null || callable.Cannel(step => { });
                if (ok && callable == null)
                {
                    PaymentViewModel.Reset();
                }
            }
            finally
            {
                IsCanceling = false;
            }
            Complete(PaymentOperation.CancelPayment, ok);
            return ok;
        }

        public bool IsQueryingPayResult
        {
            get { return _isQueryingPayResult; }
            private set { _isQueryingPayResult = value; RaiseNotifyPropertyChanged(nameof(IsQueryingPayResult)); }
        }

        /// <summary>Asks the payment for its result (a payment whose answer did not arrive); null is still unknown.</summary>
        public void QueryPayResultAsync(Action<bool?, string> resultCallback = null)
        {
            IsQueryingPayResult = true;
            bool? result = null;
            string msg = null;
            try
            {
                var queryable = PaymentViewModel.Payment as IPayResultQueryable;
                if (queryable != null)
                {
                    result = queryable.QueryPayResult(out msg);
                }
                else if (PayStatus == PayStatus.Paid || PayStatus == PayStatus.ManualCompleted)
                {
                    result = true;
                }
            }
            finally
            {
                IsQueryingPayResult = false;
            }
            PayResultReceived?.Invoke(this, EventArgs.Empty);
            resultCallback?.Invoke(result, msg);
        }

        public bool IsRepaying
        {
            get { return _isRepaying; }
            private set { _isRepaying = value; RaiseNotifyPropertyChanged(nameof(IsRepaying)); }
        }

        /// <summary>Pays again after a failed attempt.</summary>
        public void RepayAsync()
        {
            IsRepaying = true;
            RepayStarted?.Invoke(this, EventArgs.Empty);
            try
            {
                PaymentViewModel.Reset();
                PayAsync();
            }
            finally
            {
                IsRepaying = false;
            }
        }

        public bool IsCompletingPaymentManually
        {
            get { return _isCompletingPaymentManually; }
            private set { _isCompletingPaymentManually = value; RaiseNotifyPropertyChanged(nameof(IsCompletingPaymentManually)); }
        }

        /// <summary>The cashier confirms the payment by hand (seen on the device), with the trade number when known.</summary>
        public void CompletePaymentManuallyAsync(string transactionNo, bool checkPermissions, Action<bool?, string> onCompleted = null)
        {
            IsCompletingPaymentManually = true;
            CurrentPaymentOperation = PaymentOperation.CompletePaymentManually;
            bool ok;
            try
            {
                ok = PaymentViewModel.DoManualCompletion(transactionNo);
            }
            finally
            {
                IsCompletingPaymentManually = false;
            }
            Complete(PaymentOperation.CompletePaymentManually, ok);
            onCompleted?.Invoke(ok, ok ? null : PaymentViewModel.ProgressMessage);
        }

        private void Complete(PaymentOperation operation, bool ok)
        {
            IsPaymentOperationSuccessful = ok;
            RaiseNotifyPropertyChanged(nameof(PayStatus));
            PaymentOperationCompleted?.Invoke(this, new PaymentOperationCompletedEventArgs(operation, ok));
        }
    }
}
