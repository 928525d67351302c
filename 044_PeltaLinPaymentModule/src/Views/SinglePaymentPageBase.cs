/*
 * Base page for single-payment views. SetPageData binds the page to the process's current paying
 * method and subscribes to that payment's start, repay, completion and resume events, and
 * OnPageUnloaded detaches them. Each event except resume is marshalled onto the UI thread with
 * Dispatcher.Invoke before calling an overridable hook, so subclasses can update controls
 * directly. The Loaded handler pushes this page's title bar height to its hosting window, and
 * HideTitleBar/ShowTitleBar save and restore that height.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 单支付界面基类
    /// </summary>
    public class SinglePaymentPageBase : PageEx
    {
        double? _titleBarHeight;

        public SinglePaymentPageBase()
        {
            this.Loaded += (s, e) =>
            {
                // NaN or infinite heights are skipped, so an unset height leaves the window's
                // title bar untouched.
                if (double.IsNaN(this.TitleBarHeight) || double.IsInfinity(this.TitleBarHeight))
                {
                    return;
                }

                var window = Window.GetWindow(this);
                if (window is NavigationWindowEx)
                {
                    (window as NavigationWindowEx).TitleBarHeight = this.TitleBarHeight;
                }
                else if (window is WindowEx)
                {
                    (window as WindowEx).TitleBarHeight = this.TitleBarHeight;
                }
            };
        }

        /// <summary>
        /// The host window reads this in its closing logic; it is true by default, and a subclass
        /// clears it to block closing while paying.
        /// </summary>
        public bool CanClosePage { get; protected set; } = true;

        /// <summary>
        /// Precondition: the process's CurrentPayingPaymentMethod must be non-null, because its
        /// members are read directly.
        /// </summary>
        public void SetPageData(IPaymentProcess paymentProcess)
        {
            this.PaymentProcess = paymentProcess;
            this.CurrentPayment = this.PaymentProcess.CurrentPayingPaymentMethod;
            this.DataContext = this.CurrentPayment;
            this.OnSetPageData(this.CurrentPayment);

            this.Title = this.CurrentPayment.PaymentViewModel.PaymentName;

            // If payment began before the page was attached, the start handler is called directly
            // so that OnPayStarted runs and the result event gets subscribed.
            if(this.CurrentPayment.IsPaying)
            {
                this.SinglePaymentPayStarted(null, null);
            }
            // Each remove-then-add pair keeps a repeated SetPageData from attaching a handler
            // twice.
            this.CurrentPayment.PayStarted -= this.SinglePaymentPayStarted;
            this.CurrentPayment.PayStarted += this.SinglePaymentPayStarted;
            this.CurrentPayment.RepayStarted -= this.SinglePaymentRepayStarted;
            this.CurrentPayment.RepayStarted += this.SinglePaymentRepayStarted;
            this.CurrentPayment.PaymentOperationCompleted -= this.PaymentOperationCompleted;
            this.CurrentPayment.PaymentOperationCompleted += this.PaymentOperationCompleted; 
            if (this.CurrentPayment is ISuspendablePayment)
            {
                (this.CurrentPayment as ISuspendablePayment).OnPayResumed -= this.OnPayResumedHandler;
                (this.CurrentPayment as ISuspendablePayment).OnPayResumed += OnPayResumedHandler;
            }
        }

        protected virtual void OnSetPageData(ISinglePayment currentPayment)
        {
        }

        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();
            // PayResultReceived is detached here as well because it is attached only once paying
            // starts.
            this.CurrentPayment.PayResultReceived -= this.SinglePaymentPayResultReceived;
            this.CurrentPayment.PayStarted -= this.SinglePaymentPayStarted;
            this.CurrentPayment.RepayStarted -= this.SinglePaymentRepayStarted;
            this.CurrentPayment.PaymentOperationCompleted -= this.PaymentOperationCompleted;
            if (this.CurrentPayment is ISuspendablePayment)
            {
                (this.CurrentPayment as ISuspendablePayment).OnPayResumed -= this.OnPayResumedHandler;
            }
        }

        private void PaymentOperationCompleted(object sender, PaymentOperationCompletedEventArgs e)
        {
            // Invoke is synchronous, so the raising thread waits until the hook has run on the UI
            // thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.OnPaymentOperationCompleted(e.CurrentPaymentOperation, e.IsSuccess);
            }));
        }

        protected virtual void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
        }

        private void OnPayResumedHandler(object sender, EventArgs e)
        {
            OnPayResumed();
        }

        protected virtual void OnPayResumed()
        {

        }

        private void SinglePaymentPayStarted(object sender, EventArgs e)
        {
            // Result notifications are subscribed only after paying starts; the preceding remove
            // prevents duplicates across repeated starts.
            this.CurrentPayment.PayResultReceived -= this.SinglePaymentPayResultReceived;
            this.CurrentPayment.PayResultReceived += this.SinglePaymentPayResultReceived;
            //处理在非UI线程中进行的支付操作
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.OnPayStarted();
            }));
        }

        protected virtual void OnPayStarted()
        {
        }

        private void SinglePaymentRepayStarted(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.OnRepayStarted();
            }));
        }

        protected virtual void OnRepayStarted()
        {
        }

        private void SinglePaymentPayResultReceived(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.OnPayResultReceived();
            }));
        }

        protected virtual void OnPayResultReceived()
        {
        }

        protected void HideTitleBar()
        {
            // Only the first Hide saves the height: with 40 it saves 40 and sets 0, a second Hide
            // does nothing, and Show restores 40 and clears the saved value.
            if (!_titleBarHeight.HasValue)
            {
                _titleBarHeight = this.TitleBarHeight;
                this.TitleBarHeight = 0;
            }
        }

        protected void ShowTitleBar()
        {
            if (_titleBarHeight.HasValue)
            {
                this.TitleBarHeight = _titleBarHeight.Value;
                _titleBarHeight = null;
            }
        }

        protected ISinglePayment CurrentPayment
        {
            get;
            private set;
        }

        protected IPaymentProcess PaymentProcess
        {
            get;
            private set;
        }
    }
}
