/*
 * Window where an operator types a transaction number to complete a single payment by hand.
 * SetPageData must supply the payment before the confirm button is used, because the click handler
 * calls it without a null check; the logging calls tolerate a missing payment. A click validates
 * the input, shows a loading overlay, disables the button and calls CompletePaymentManuallyAsync,
 * whose callback runs on the UI thread. The window cancels every close request except the one
 * InternalCloseWindow makes after a true result.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 【人工确认收款界面】
    /// </summary>
    public partial class ManuallyConfirmPaymentPage : WindowPage
    {
        /// <summary>
        /// Set only while InternalCloseWindow is calling CloseWindow; OnWindowClosing cancels the
        /// close whenever it is false.
        /// </summary>
        private bool _internalCloseWindow;
        private ISinglePayment _singlePayment;

        /// <summary>【构造】
        /// </summary>
        public ManuallyConfirmPaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            Logger.Info(LogBuilder.Create(_singlePayment?.PaymentViewModel?.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, "Loaded").AddMessage("启动人为确认收款界面"));
            // Shifts the loading overlay upward by the title bar height.
            this.LoadingView.VerticalOffset = (double?)-this.TitleBarHeight;
            this.LoadingView.DefaultLoadingControlStyle = Application.Current.TryFindResource("Theme.LoadingControl.Style1") as Style;
        }

        public void SetPageData(ISinglePayment currentPayment)
        {
            if (currentPayment == null)
            {
                throw new ArgumentNullException(nameof(currentPayment));
            }

            _singlePayment = currentPayment;
        }

        private void ManualCompletePaymentClick(object sender, RoutedEventArgs e)
        {
            // The transaction number is logged as Base64 of its system default encoding bytes, or
            // as an empty string when the box is empty.
            Logger.Info(LogBuilder.Create(_singlePayment?.PaymentViewModel?.PaymentPageViewModel).AddUIBehavior($"{this.GetType().Name}.人为确认收款按钮", "Click").AddMessage($"支付流水号：{(string.IsNullOrEmpty(this.TransactionNoTxt.Text) ? "" : Convert.ToBase64String(Encoding.Default.GetBytes(this.TransactionNoTxt.Text)))}"));
            string transactionNo = this.TransactionNoTxt.Text;

            #region 校验

            if (string.IsNullOrWhiteSpace(transactionNo))
            {
                MessageBox.OKShow(this.CurrentWindow, LocalizeExtensions.Localize("支付流水号不能为空", "PeltaLin.PaymentModule"), LocalizeExtensions.Localize("提示", "PeltaLin.PaymentModule"));
                Keyboard.Focus(TransactionNoTxt);
                return;
            }

            #endregion
            string loadingViewId = LoadingView.Show(LocalizeExtensions.Localize("正在完成支付，请稍后...", "PeltaLin.PaymentModule"));

            var btn = sender as UIElement;
            // Stays disabled until the callback reports a non-null result, which blocks repeated
            // submissions while the request is pending.
            btn.IsEnabled = false;
            _singlePayment.CompletePaymentManuallyAsync(transactionNo, false, (result, error) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (result == true)
                    {
                        InternalCloseWindow();
                    }

                    // A null result leaves the overlay showing and the button disabled; true or
                    // false both clear them, so after false the user can correct the number and
                    // retry.
                    if (result != null)
                    {
                        this.LoadingView.Close(loadingViewId);
                        btn.IsEnabled = true;
                    }
                });
            });
        }

        /// <summary>【页面关闭触发】
        /// </summary>
        /// <param name="cancel"></param>
        protected override void OnWindowClosing(ref bool cancel)
        {
            base.OnWindowClosing(ref cancel);
            // Blocks closing by the user or other code; only InternalCloseWindow sets the flag
            // that lets it through.
            if (!_internalCloseWindow)
            {
                cancel = true;
            }
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            Logger.Info(LogBuilder.Create(_singlePayment?.PaymentViewModel?.PaymentPageViewModel).AddUIBehavior(this.GetType().Name, "Closed").AddMessage("关闭人为确认收款界面"));
        }

        private void InternalCloseWindow()
        {
            _internalCloseWindow = true;
            this.CloseWindow();
            _internalCloseWindow = false;
        }
    }
}
