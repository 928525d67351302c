/*
 * Tracks the refund of one refund option as bindable state and raises start and completion events
 * around it. Refund sets the busy flags, runs the option's refund synchronously, and then judges
 * the outcome from the option's PayStatus.
 */
using PeltaLin.Core;
using System;

namespace PeltaLin.PaymentModule
{
    internal class SingleRefund : Bindable, ISingleRefund
    {
        bool _isRefunding;
        bool _isRefundSuccessful;
        bool _isRefundTimeout;
        string _refundMessage;

        internal SingleRefund(RefundViewModel refundViewModel)
        {
            if (refundViewModel == null)
            {
                throw new ArgumentNullException();
            }
            RefundViewModel = refundViewModel;
        }

        public RefundViewModel RefundViewModel { get; }
        /// <summary>
        /// 退款开始
        /// </summary>
        public event EventHandler RefundStarted;
        /// <summary>
        /// 退款完成
        /// </summary>
        public event EventHandler<RefundCompletedEventArgs> RefundCompleted;

        public bool IsRefunding
        {
            get => _isRefunding;
            private set
            {
                _isRefunding = value;
                RaiseNotifyPropertyChanged(nameof(IsRefunding));
            }
        }

        public bool IsRefundSuccessful
        {
            get => _isRefundSuccessful;
            private set
            {
                _isRefundSuccessful = value;
                RaiseNotifyPropertyChanged(nameof(IsRefundSuccessful));
            }
        }

        public bool IsRefundTimeout
        {
            get => _isRefundTimeout;
            set
            {
                _isRefundTimeout = value;
                RaiseNotifyPropertyChanged(nameof(IsRefundTimeout));
            }
        }

        public string RefundMessage
        {
            get => _refundMessage;
            set
            {
                _refundMessage = value;
                RaiseNotifyPropertyChanged(nameof(RefundMessage));
            }
        }

        /// <summary>
        /// 执行退款
        /// </summary>
        public bool Refund()
        {
            // A second call while one is running throws instead of waiting.
            if (IsRefunding)
            {
                throw new InvalidOperationException();
            }
            IsRefunding = true;
            IsRefundSuccessful = false;
            // The start event fires after the busy and success flags are set, so handlers see a
            // refund in progress.
            RefundStarted?.Invoke(this, EventArgs.Empty);
            RefundMessage = string.Empty;
            var msg = string.Empty;
            // The boolean result is discarded; only the resulting PayStatus decides success below.
            RefundViewModel.Refund(out msg);
            RefundMessage = msg;
            IsRefunding = false;//关闭进度条
            // The timeout flag is cleared on every run and set again only when the status is
            // Timeout.
            IsRefundTimeout = false;

            if (RefundViewModel.PayStatus == Domain.Objects.PayStatus.Refunded)
            {
                IsRefundSuccessful = true;
                RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(true));
                return true;//退款成功
            }
            if (RefundViewModel.PayStatus == Domain.Objects.PayStatus.Timeout)
            {
                IsRefundTimeout = true;
            }
            IsRefundSuccessful = false;
            // Every status other than Refunded, including Timeout, raises the completion event
            // with false.
            RefundCompleted?.Invoke(this, new RefundCompletedEventArgs(false));
            return false;//退款不成功
        }
    }
}
