/*
 * Starts an immediate payment as soon as the page loads. When the pay-started callback finds the
 * payment in progress, it shows a localized "paying, do not close" overlay on the UI thread and
 * keeps the overlay's id. When an operation completes and the payment is no longer in progress,
 * that overlay is closed by its id. The retry button pays again only after a cancellation.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 第三方支付，即时支付方式支付界面
    /// <para>如 付款码 等 - PeltaLin.PaymentModule.Views.ReceivePayment.SinglePayment.ThirdPayImmediatePaySinglePaymentPage</para>
    /// </summary>
    public partial class ThirdPayImmediatePaySinglePaymentPage
    {
        /// <summary>
        /// Holds the open overlay's id, or null when none is shown; it is also null when
        /// LoadingView itself is null, because the conditional access yields null.
        /// </summary>
        private string _loadingViewId;

        #region Initizlize
        /// <summary>
        /// 构造函数
        /// </summary>
        public ThirdPayImmediatePaySinglePaymentPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Override Method
        /// <summary>页面加载事件</summary>
        protected override void OnPageLoaded()
        {
            //扫描支付方式界面加载完成后开始支付
            CurrentPayment.PayAsync();
        }
        /// <summary>支付发起成功时触发回调</summary>
        protected override void OnPayStarted()
        {
            base.OnPayStarted();
            if (CurrentPayment != null && CurrentPayment.IsPaying)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    // Runs through the dispatcher because the pay-started callback may arrive off
                    // the UI thread.
                    _loadingViewId = LoadingView?.Show(LocalizeExtensions.Localize("支付中，请勿关闭窗口...", "PeltaLin.PaymentModule"));
                }));
            }
        }

        /// <summary>支付结果返回后触发</summary>
        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            base.OnPaymentOperationCompleted(paymentOperation, isSuccess);
            // The id check means the overlay is closed at most once per Show, even if completion
            // fires repeatedly.
            if (CurrentPayment != null && !CurrentPayment.IsPaying && _loadingViewId != null)
            {
                LoadingView?.Close(_loadingViewId);
                _loadingViewId = null;
            }
        }
        #endregion Override Method

        #region Events
        /// <summary>重新支付</summary>
        private void RetryClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only a canceled payment is restarted; clicks in any other state are ignored.
            if (CurrentPayment != null && CurrentPayment.PayStatus == PeltaLin.Domain.Objects.PayStatus.Canceled)
            {
                CurrentPayment.PayAsync();
            }
        }
        #endregion
    }
}
