/*
 * Window that hosts a single payment method. SetPageData accepts only a process with exactly one
 * method, picks a method-specific page through LoadingPaymengPage, and watches the current paying
 * method's PropertyChanged. Those notifications open or close loading overlays for the suspending,
 * canceling, refunding and repaying states. When no page fits, OnLoaded starts payment directly.
 * Closing is refused while a page that disallows closing is paying, or while the process cannot
 * yet exit the transaction, in which case an exit is started first.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for SinglePaymentPage.xaml
    /// </summary>
    public partial class SinglePaymentPage : WindowPage
    {
        /// <summary>
        /// There is one overlay id per state, so each flag's drop to false closes only the overlay
        /// that its rise to true opened.
        /// </summary>
        string _suspendingLoadingViewId;
        string _cancelLoadingViewId;
        string _refundLoadingViewId;
        string _repayLoadingViewId;
        /// <summary>
        /// Set by SetPageData from LoadingPaymengPage; OnLoaded reads it to decide whether to start
        /// payment itself.
        /// </summary>
        bool _hasFoundPaymentPage = false;
        IPaymentProcess _paymentProcess;

        public SinglePaymentPage()
        {
            InitializeComponent();

            // Handles the title bar close button: it logs the click with the hosted page's type
            // name, then may report a usage counter based on the current paying method.
            this.AddHandler(WindowStateButtonBar.CloseButtonClickEvent, new RoutedEventHandler((s, e) =>
            {
                Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).
                    IsPaymentMode().
                    AddUIBehavior(this.GetType().Name + "." + this.PaymentPage?.Content?.GetType()?.Name + ".CloseButton", "Click").
                    AddMessage("关闭窗口"));

                //当前支付方式正在支付中时，点击关闭按钮 需要记录用户习惯
                if (_paymentProcess != null)
                            {
                    var currentPaymentMethod = _paymentProcess?.CurrentPayingPaymentMethod;
                    if (currentPaymentMethod != null)
                        {
                        // A customer-scan method is counted on close whether or not it is paying,
                        // while a POS-scan method is counted only while it is paying.
                        if (currentPaymentMethod?.PaymentViewModel is ThirdPayCustomerScanCodePaymentViewModel)
                            {
                            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.DATA_REPORT_CONSUMER_PAYMENT_COUNT_C2B, 1);
                        }
                        else if ((currentPaymentMethod?.IsPaying).GetValueOrDefault())
                            {
                            if (currentPaymentMethod?.PaymentViewModel is ThirdPayPosScanCodePaymentViewModel)
                                {
                                DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.DATA_REPORT_CONSUMER_PAYMENT_COUNT_B2C, 1);
                            }
                        }
                    }
                }




            }));
        }

        public void SetPageData(IPaymentProcess paymentProcess)
        {
            // Any count other than one, including zero, throws, because this window shows exactly
            // one method.
            if (paymentProcess.PaymentMethods.Count != 1)
            {
                throw new InvalidOperationException();
            }

            // The process becomes the window's DataContext and is kept for the close, load and
            // unload handlers.
            this.DataContext = paymentProcess;
            _paymentProcess = paymentProcess;

            //加载支付界面
            _hasFoundPaymentPage = this.LoadingPaymengPage(_paymentProcess);

            //监控支付状态修改加载界面
            if (_paymentProcess.CurrentPayingPaymentMethod != null)
            {
                // When a paying method is already chosen, its PropertyChanged is watched directly;
                // removing before adding avoids a double subscription if SetPageData is called
                // again.
                _paymentProcess.CurrentPayingPaymentMethod.PropertyChanged -= this.SinglePaymentPropertyChanged;
                _paymentProcess.CurrentPayingPaymentMethod.PropertyChanged += this.SinglePaymentPropertyChanged;
            }
            else
            {
                // Otherwise the window waits for the process to pick a method, and
                // CurrentPayingPaymentMethodChanged moves the watch onto that method.
                _paymentProcess.CurrentPayingPaymentMethodChanged -= this.CurrentPayingPaymentMethodChanged;
                _paymentProcess.CurrentPayingPaymentMethodChanged += this.CurrentPayingPaymentMethodChanged;
            }
        }

        private void CurrentPayingPaymentMethodChanged(object sender, CurrentPayingPaymentMethodChangedEventArgs e)
        {
            // Events from anything other than a payment process are ignored.
            if (!(sender is IPaymentProcess))
            {
                return;
            }

            // Detaching from the old method stops its later property changes from driving this
            // window's overlays.
            if (e.OldPaymentMethod != null)
            {
                e.OldPaymentMethod.PropertyChanged -= this.SinglePaymentPropertyChanged;
            }
            if (e.CurrentPayingPaymentMethod != null)
            {
                e.CurrentPayingPaymentMethod.PropertyChanged -= this.SinglePaymentPropertyChanged;
                e.CurrentPayingPaymentMethod.PropertyChanged += this.SinglePaymentPropertyChanged;
            }
        }

        private void SinglePaymentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A payment may implement both interfaces, so the suspending check and the
            // single-payment checks below run independently for the same event.
            ISuspendablePayment suspendablePayment = sender as ISuspendablePayment;
            if (suspendablePayment != null && e.PropertyName == nameof(ISuspendablePayment.IsSuspending))
            {
                // Property changes can arrive off the UI thread, so overlay work is marshalled
                // with Dispatcher.Invoke.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (suspendablePayment.IsSuspending)
                    {
                        this._suspendingLoadingViewId = LoadingView?.Show("处理中，请稍后...".Localize(), null, "Theme.LoadingControl.Style3");
                    }
                    else
                    {
                        // The id is cleared after closing, so a second false notification does
                        // nothing.
                        if (this._suspendingLoadingViewId != null)
                        {
                            LoadingView?.Close(this._suspendingLoadingViewId);
                            this._suspendingLoadingViewId = null;
                        }
                    }
                }));
            }

            //支付方式取消支付成功时加载界面
            var singlePayment = sender as ISinglePayment;
            if (singlePayment != null)
            {
                // Each event handles at most one of canceling, refunding, repaying or paying,
                // chosen by the property name.
                if (e.PropertyName == nameof(ISinglePayment.IsCanceling))
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (singlePayment.IsCanceling)
                        {
                            this._cancelLoadingViewId = LoadingView?.Show("正在取消，请稍后...".Localize(), null, "Theme.LoadingControl.Style3");
                        }
                        else
                        {
                            if (this._cancelLoadingViewId != null)
                            {
                                LoadingView?.Close(this._cancelLoadingViewId);
                                this._cancelLoadingViewId = null;
                            }
                        }
                    }));
                }
                else if (e.PropertyName == nameof(ISinglePayment.IsRefunding))
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (singlePayment.IsRefunding)
                        {
                            this._refundLoadingViewId = LoadingView?.Show("正在取消，请稍后...".Localize(), null, "Theme.LoadingControl.Style3");
                        }
                        else
                        {
                            if (this._refundLoadingViewId != null)
                            {
                                LoadingView?.Close(this._refundLoadingViewId);
                                this._refundLoadingViewId = null;
                            }
                        }
                    }));
                }
                else if (e.PropertyName == nameof(ISinglePayment.IsRepaying))
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (singlePayment.IsRepaying)
                        {
                            this._repayLoadingViewId = LoadingView?.Show("处理中，请稍后支付...".Localize());
                        }
                        else
                        {
                            if (this._repayLoadingViewId != null)
                            {
                                LoadingView?.Close(this._repayLoadingViewId);
                                this._repayLoadingViewId = null;
                            }
                        }
                    }));
                }
                else if (e.PropertyName == nameof(ISinglePayment.IsPaying))
                {
                    // When paying turns true, any repay overlay still open is closed; paying
                    // turning false changes nothing here.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (singlePayment.IsPaying)
                        {
                            if (this._repayLoadingViewId != null)
                            {
                                LoadingView?.Close(this._repayLoadingViewId);
                                this._repayLoadingViewId = null;
                            }
                        }
                    }));
                }
            }
        }

        protected override void OnLoaded()
        {
            //如果没有找到支付界面则启动默认界面支付
            if (!_hasFoundPaymentPage)
            {
                // No dedicated page was loaded, so payment starts here; with no paying method the
                // null-conditional call does nothing.
                this._paymentProcess.CurrentPayingPaymentMethod?.PayAsync();
            }

            //记录数据
            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).
                IsPaymentMode().
                AddUIBehavior(this.GetType().Name, "Loaded").
                AddMessage(string.Join(",",_paymentProcess?.PaymentMethods?.Select(o => string.Format("{0}({1})", o.PaymentViewModel?.PaymentName, o.PaymentViewModel?.PaymentCode)))));
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            // Both subscriptions are removed because SetPageData attaches one or the other,
            // depending on whether a paying method existed.
            this._paymentProcess.CurrentPayingPaymentMethodChanged -= this.CurrentPayingPaymentMethodChanged;
            if (this._paymentProcess.CurrentPayingPaymentMethod != null)
            {
                this._paymentProcess.CurrentPayingPaymentMethod.PropertyChanged -= this.SinglePaymentPropertyChanged;
            }
        }

        protected override void OnWindowClosing(ref bool cancel)
        {
            //如果支付界面不允许退出且交易状态可以线程则不允许退出
            var closablePage = this.PaymentPage.Content as SinglePaymentPageBase;
            // Closing is refused only when both conditions hold: the hosted page clears
            // CanClosePage and the current method is paying. A null page or an idle method lets
            // the next check decide.
            if ((closablePage != null && !closablePage.CanClosePage) && (this._paymentProcess?.CurrentPayingPaymentMethod?.IsPaying).GetValueOrDefault())
            {
                cancel = true;
                return;
            }

            // If the process cannot exit yet, an asynchronous exit is started and this close
            // attempt is cancelled, so the window stays open until a later close finds
            // CanExitTransaction true.
            if (this._paymentProcess != null && !this._paymentProcess.CanExitTransaction)
            {
                this._paymentProcess.ExitTransactionAsync();
                cancel = true;
                return;
            }
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).
                IsPaymentMode().
                AddUIBehavior(this.GetType().Name, "Closed"));
        }

        /// <summary>
        /// 加载支付界面
        /// </summary>
        /// <param name="paymentProcess"></param>
        /// <returns></returns>
        private bool LoadingPaymengPage(IPaymentProcess paymentProcess)
        {
            // Returns false when there is no paying method, which leaves OnLoaded to start
            // payment.
            var paymentViewModel = paymentProcess.CurrentPayingPaymentMethod?.PaymentViewModel;
            if (paymentViewModel == null)
            {
                return false;
            }

            // The title is set from the payment name before any page is chosen, so the fallback
            // path also shows it.
            this.WindowTitle = paymentViewModel.PaymentName;

            //查找支付界面
            //已经实现支付扩展的界面
            SinglePaymentPageBase singlePaymentPageBase = InstanceFactory.GetObject<SinglePaymentPageBase>(paymentViewModel.PaymentCode.ToString(), true);

            //如果没有则默认界面
            if (singlePaymentPageBase == null)
            {
                // With no registered page, the view model type chooses a built-in page; the checks
                // run in order and the first match wins, so a view model matching several types
                // gets the earliest page.
                if (paymentViewModel is ObbeVanMaiDanPaymentViewModel || paymentViewModel is MeiTuanMaiDanPaymentViewModel)
                {
                    singlePaymentPageBase = new CommonCouponSinglePaymentPage();
                }
                else if (paymentViewModel is CustomerPointsPaymentViewModel)
                {
                    singlePaymentPageBase = new CustomerPointsSinglePaymentPage();
                }
                else if (paymentViewModel is CommonCouponPaymentViewModel)
                {
                    singlePaymentPageBase = new CommonCouponSinglePaymentPage();
                }
                else if (paymentViewModel is CreditPaymentViewModel)
                {
                    singlePaymentPageBase = new CreditPaymentSinglePaymentPage();
                }
                else if (paymentViewModel is UnionPayViewModel)
                {
                    // For this view model type a page is created only when HasDevice is true;
                    // otherwise the method returns false and OnLoaded pays directly.
                    if (paymentViewModel as UnionPayViewModel != null && (paymentViewModel as UnionPayViewModel).HasDevice)
                    {
                        singlePaymentPageBase = new UnionPaySinglePaymentPage();
                    }
                }
                else if (((paymentViewModel as StoredValueCardPaymentViewModel)?.Payment as Implementations.OnlineStoreValueCardPayment) != null)
                {
                    // Only stored-value view models whose Payment is the online implementation get
                    // this page; others continue through the remaining type checks.
                    singlePaymentPageBase = new ThirdPayImmediatePaySinglePaymentPage();
                }
                else if (paymentViewModel is DepositPaymentViewModel)
                {
                    singlePaymentPageBase = new ThirdPayImmediatePaySinglePaymentPage();
                }
                else if (paymentViewModel is ThirdPayImmediatePayViewModel)
                {
                    singlePaymentPageBase = new ThirdPayImmediatePaySinglePaymentPage();
                }
                else if (paymentViewModel is ThirdPayPosScanCodePaymentViewModel)
                {
                    singlePaymentPageBase = new ThirdPayPosScanCodeSinglePaymentPage();
                }
                else if (paymentViewModel is LocalScanCodeRecordPaymentViewModel)
                {
                    singlePaymentPageBase = new LocalScanCodeSinglePaymentPage();
                }
                else if (paymentViewModel is ThirdPayCustomerScanCodePaymentViewModel)
                {
                    singlePaymentPageBase = new ThirdPayCustomerScanCodeSinglePaymentPage();
                }
                else if (paymentViewModel is ThirdPayMultipleCardPaymentViewModel)
                {
                    singlePaymentPageBase = new ThirdPayMultipleCardSinglePaymentPage();
                }
            }

            if (singlePaymentPageBase != null)
            {
                //调整窗口大小
                this.PaymentPage.Width = singlePaymentPageBase.Width;
                // The host frame copies the chosen page's width and height limits so the window
                // sizes to that page.
                this.PaymentPage.MaxWidth = singlePaymentPageBase.MaxWidth;
                this.PaymentPage.MinWidth = singlePaymentPageBase.MinWidth;
                this.PaymentPage.Height = singlePaymentPageBase.Height;
                this.PaymentPage.MaxHeight = singlePaymentPageBase.MaxHeight;
                this.PaymentPage.MinHeight = singlePaymentPageBase.MinHeight;

                //加载支付界面
                singlePaymentPageBase.SetPageData(paymentProcess);
                // SetPageData runs before navigation, so CurrentPayment and the event hooks are in
                // place before the page's load handlers start paying.
                this.PaymentPage.Navigate(singlePaymentPageBase);

                return true;
            }

            return false;
        }
    }
}
