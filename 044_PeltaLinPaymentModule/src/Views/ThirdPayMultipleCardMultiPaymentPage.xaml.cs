/*
 * Page for third-party card multi payments that shows a loading overlay while the current payment
 * is in progress and closes it when the payment operation completes. Handlers are attached on load
 * and detached on unload, and the overlay's ID is kept in a field so the completion handler closes
 * the overlay it opened.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 【第三方通用卡多分控支付页面】
    /// </summary>
    public partial class ThirdPayMultipleCardMultiPaymentPage : MultiPaymentPageBase
    {
        private string _loadingViewId;

        /// <summary>【构造】
        /// </summary>
        public ThirdPayMultipleCardMultiPaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            // Removing before adding keeps a single subscription if the page is loaded more than
            // once.
            this.CurrentPayment.PayStarted -= PayStartedHandler;
            this.CurrentPayment.PayStarted += PayStartedHandler;
            this.CurrentPayment.PaymentOperationCompleted -= PaymentCompletedHandler;
            this.CurrentPayment.PaymentOperationCompleted += PaymentCompletedHandler;
            // Called directly so the overlay appears if the payment is already paying when the
            // page loads.
            PayStartedHandler(this.CurrentPayment, EventArgs.Empty);

            CurrentPayment.PayAsync();
        }

        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();
            this.CurrentPayment.PayStarted -= PayStartedHandler;
            this.CurrentPayment.PaymentOperationCompleted -= PaymentCompletedHandler;
        }

        private void PayStartedHandler(object sender, EventArgs e)
        {
            if (this.CurrentPayment != null && this.CurrentPayment.IsPaying)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _loadingViewId = base.LoadingView?.Show(LocalizeExtensions.Localize("支付中，请勿关闭窗口...", "PeltaLin.PaymentModule"));
                });
            }
        }

        private void PaymentCompletedHandler(object sender, PaymentOperationCompletedEventArgs e)
        {
            // Closes only once payment has stopped and an overlay is open; clearing the ID makes
            // later completions do nothing.
            if (this.CurrentPayment != null && this.CurrentPayment.IsPaying == false && _loadingViewId != null)
            {
                base.LoadingView?.Close(_loadingViewId);
                _loadingViewId = null;
            }
        }
    }
}
