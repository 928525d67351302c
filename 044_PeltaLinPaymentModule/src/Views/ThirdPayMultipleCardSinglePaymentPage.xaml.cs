/*
 * Drives the multi-card immediate payment page. Payment starts as soon as the page loads. When the
 * payment is under way, a localized loading overlay is shown on the UI thread and its id is kept.
 * Once an operation completes with the payment no longer in progress, the overlay is closed by
 * that id. Unlike the other two pages, it has no retry handler.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 第三方支付，可绑定多张银行卡的即时支付支付界面
    /// <para>如 手机闪付 等 - PeltaLin.PaymentModule.Views.ReceivePayment.SinglePayment.ThirdPayMultipleCardSinglePaymentPage</para>
    /// </summary>
    public partial class ThirdPayMultipleCardSinglePaymentPage
    {
        /// <summary>
        /// The id returned by LoadingView.Show; it is null when no overlay is open or LoadingView
        /// is absent.
        /// </summary>
        private string _loadingViewId;

        #region Initizlize
        /// <summary>
        /// 构造函数
        /// </summary>
        public ThirdPayMultipleCardSinglePaymentPage()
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
                   // Marshalled to the UI thread, since OnPayStarted may be raised from the
                   // payment's background work.
                   _loadingViewId = LoadingView?.Show(LocalizeExtensions.Localize("支付中，请勿关闭窗口...","PeltaLin.PaymentModule"));
                }));
            }
        }

        /// <summary>支付结果返回后触发</summary>
        protected override void OnPaymentOperationCompleted(PaymentOperation paymentOperation, bool isSuccess)
        {
            base.OnPaymentOperationCompleted(paymentOperation, isSuccess);
            // Closing requires a stored id, so a completion that arrives without an open overlay
            // does nothing.
            if (CurrentPayment != null && !CurrentPayment.IsPaying && _loadingViewId != null)
            {
                LoadingView?.Close(_loadingViewId);
                _loadingViewId = null;
            }
        }
        #endregion Override Method

    }
}
