/*
 * Base class for the sub-pages shown inside MultiPaymentPage, each bound to the process's current
 * payment method. SetPageData subscribes to that method's pay-start and operation-completed
 * events, and a pay start then subscribes to pay results. Each event is passed through the
 * dispatcher to an empty virtual hook that subclasses override. The host sets four callbacks,
 * which the protected Hide and Show helpers invoke; unset callbacks do nothing.
 */
using System;
using System.Windows.Threading;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 多种支付方式的子页面基类
    /// </summary>
    public class MultiPaymentPageBase : PageEx
    {
        /// <summary>
        /// 是否允许关闭
        /// </summary>
        public bool CanClosePage { get; protected set; } = true;

        /// <summary>
        /// Captures the current method once; when the process switches method, the host creates a
        /// new page. If the method is already paying, the start handler runs at once so this page
        /// does not miss the start.
        /// </summary>
        public void SetPageData(IPaymentProcess paymentProcess)
        {
            PaymentProcess = paymentProcess;
            CurrentPayment = PaymentProcess.CurrentPayingPaymentMethod;
            DataContext = CurrentPayment;
            OnSetPageData(CurrentPayment);

            if (CurrentPayment.IsPaying)
            {
                SinglePaymentPayStarted(null,null);
            }
            CurrentPayment.PayStarted -= SinglePaymentPayStarted;
            CurrentPayment.PayStarted += SinglePaymentPayStarted;

            CurrentPayment.PaymentOperationCompleted -= PaymentOperationCompleted;
            CurrentPayment.PaymentOperationCompleted += PaymentOperationCompleted;
        }

        /// <summary>
        /// Removes all three subscriptions, including the pay-result one that is added only after a
        /// pay starts.
        /// </summary>
        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();
            CurrentPayment.PayResultReceived -= SinglePaymentPayResultReceived;
            CurrentPayment.PayStarted -= SinglePaymentPayStarted;
            CurrentPayment.PaymentOperationCompleted -= PaymentOperationCompleted;
        }


        #region Layout Callback

        protected void HideProcessingBar()
        {
            HideProcessingBarCallback?.Invoke();
        }

        protected void ShowProcessingBar()
        {
            ShowProcessingBarCallback?.Invoke();
        }

        protected void HideCloseButton()
        {
            HideCloseButtonCallback?.Invoke();
        }

        protected void ShowCloseButton()
        {
            ShowCloseButtonCallback?.Invoke();
        }

        /// <summary>
        /// Set by the host after navigation; while null, the matching helper does nothing.
        /// </summary>
        internal Action HideProcessingBarCallback;
        internal Action ShowProcessingBarCallback;
        internal Action HideCloseButtonCallback;
        internal Action ShowCloseButtonCallback;
        #endregion

        #region Payment

        protected virtual void OnSetPageData(ISinglePayment currentPayment)
        {

        }

        protected ISinglePayment CurrentPayment { get; private set; }

        protected IPaymentProcess PaymentProcess { get; private set; }

        private void PaymentOperationCompleted(object sender, PaymentOperationCompletedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                OnPaymentOperationCompleted(e.CurrentPaymentOperation, e.IsSuccess);
            });
        }

        protected virtual void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {

        }

        private void SinglePaymentPayStarted(object sender, EventArgs e)
        {
            // The result handler is attached only once paying begins. Removing it first leaves a
            // single handler after repeated starts.
            CurrentPayment.PayResultReceived -= SinglePaymentPayResultReceived;
            CurrentPayment.PayResultReceived += SinglePaymentPayResultReceived;
            Dispatcher.Invoke(() =>
            {
                OnPayStarted();
            });
        }

        protected virtual void OnPayStarted()
        {

        }

        private void SinglePaymentPayResultReceived(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                OnPayResultReceived();
            });
        }

        protected virtual void OnPayResultReceived()
        {

        }

        #endregion
    }
}
