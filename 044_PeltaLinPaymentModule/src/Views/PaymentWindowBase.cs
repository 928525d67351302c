/*
 * Base window for the payment page. SetPageData stores the page view model and makes it the
 * DataContext. Loading hands that view model the subclass's controller and starts the page, and
 * closing asks it whether quitting is allowed. Once the window is closed, the view model is
 * notified and released. SetPageData has to run before the window loads, or the load and closing
 * logic is skipped.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    public abstract partial class PaymentWindowBase : WindowEx
    {
        protected PaymentPageViewModel PaymentPageViewModel { get; private set; }

        /// <summary>
        /// 获取控制器
        /// </summary>
        protected abstract PaymentViewController GetController();

        /// <summary>
        /// A null argument is ignored, and any previously set view model stays in place.
        /// </summary>
        public virtual void SetPageData(PaymentPageViewModel paymentPageViewModel)
        {
            if (paymentPageViewModel == null)
            {
                return;
            }

            this.PaymentPageViewModel = paymentPageViewModel;

            DataContext = this.PaymentPageViewModel;
        }

        protected override void OnLoaded()
        {
            if (this.PaymentPageViewModel != null)
            {
                // The controller is assigned before PaymentPageLoaded runs; BeginInvoke queues
                // that call so it runs after the current load handling finishes.
                this.PaymentPageViewModel.Controller = this.GetController();

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.PaymentPageViewModel.PaymentPageLoaded();
                }));

                Logger.Info(LogBuilder.Create(PaymentPageViewModel).AddUIBehavior(GetType().Name, "Loaded").AddMessage("启动收银主界面"));
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (this.PaymentPageViewModel != null)
            {
                var message = string.Empty;
                // When CanBeQuit returns false the close is cancelled and its message is shown
                // through the controller.
                e.Cancel = !this.PaymentPageViewModel.CanBeQuit(out message);
                if (e.Cancel)
                {
                    this.GetController()?.ShowMessage(message);
                }
            }
        }

        protected override void OnClosed()
        {
            // Logging comes before the null check, so the closed entry is written even when no
            // page view model was set.
            Logger.Info(LogBuilder.Create(PaymentPageViewModel).AddUIBehavior(GetType().Name, "Closed").AddMessage("关闭收银主界面"));

            if (this.PaymentPageViewModel != null)
            {
                this.PaymentPageViewModel.OnPaymentPageClosed();
                // Clearing the reference means that a later OnLoaded or OnClosing on this window
                // does nothing.
                this.PaymentPageViewModel = null;
            }
        }
    }
}
