/*
 * Drives the immediate-pay page: on load it subscribes to the payment's start and completion
 * events, then starts payment. The loading overlay opened on start and closed on completion is
 * tracked by its id, and the handlers are detached on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 第三方即时支付支付页面 - 代码部分
    /// </summary>
    public partial class ThirdPayImmediatePayMultiPaymentPage
    {
        private string _loadingViewId;

        #region 公开方法

        /// <summary>
        /// 初始化 ThirdPayImmediatePayMultiPaymentPage 类的新实例。
        /// </summary>
        public ThirdPayImmediatePayMultiPaymentPage()
        {
            InitializeComponent();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 页面加载时执行的操作。
        /// </summary>
        protected override void OnPageLoaded()
        {
			// Removing before adding keeps exactly one subscription even if the page is loaded
			// more than once.
			CurrentPayment.PayStarted -= PayStartedHandler;
            CurrentPayment.PayStarted += PayStartedHandler;

            CurrentPayment.PaymentOperationCompleted -= PaymentCompletedHandler;
            CurrentPayment.PaymentOperationCompleted += PaymentCompletedHandler;

            // A direct call covers a payment that is already in progress at load; if IsPaying is
            // false it does nothing, and later starts arrive through the event.
            PayStartedHandler(CurrentPayment, EventArgs.Empty);

			CurrentPayment.PayAsync();
        }

        /// <summary>
        /// 页面卸载时执行的操作。
        /// </summary>
        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();
            
            CurrentPayment.PayStarted -= PayStartedHandler;
            CurrentPayment.PaymentOperationCompleted -= PaymentCompletedHandler;
        }

        /// <summary>
        /// 支付开始处理程序
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void PayStartedHandler(object sender, EventArgs e)
        {
            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                // Events may arrive off the UI thread, so the overlay is opened through the
                // dispatcher; with no LoadingView the id stays null.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    _loadingViewId = this.LoadingView?.Show("支付中，请勿关闭窗口...".Localize());
                }));
            }
        }

        /// <summary>
        /// 支付完成处理程序
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void PaymentCompletedHandler(object sender, PaymentOperationCompletedEventArgs e)
        {
            // The overlay closes only when the payment is no longer paying and an id exists;
            // clearing the id makes repeated completion events do nothing.
            if (CurrentPayment != null && !CurrentPayment.IsPaying && _loadingViewId != null)
            {
                this.LoadingView?.Close(_loadingViewId);
                _loadingViewId = null;
            }
        }

        /// <summary>
        /// 重试按钮点击事件处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void RetryClick(object sender, RoutedEventArgs e)
        {
            // Only a Canceled payment can be retried; other states ignore the button.
            if (CurrentPayment != null && CurrentPayment.PayStatus == PayStatus.Canceled)
            {
                CurrentPayment.PayAsync();
            }
        }

        #endregion
    }
}
