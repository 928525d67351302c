/*
 * Hosts a payment process that has two or more payment methods. For the method currently being
 * paid, it either shows a matching sub-page in the Frame or starts that method's payment directly.
 * It watches each method's PropertyChanged to open and close loading overlays, and watches the
 * process's CurrentPayingPaymentMethodChanged to repeat the sub-page choice when the paying method
 * changes. Sub-pages reach back through callbacks that toggle the processing bar and the close
 * button. OnUnloaded reads the stored process without a null check, so SetPageData has to run
 * before the page is used.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// MultiPaymentPage.xaml 的交互逻辑
    /// </summary>
    public partial class MultiPaymentPage : WindowPage
    {
        public MultiPaymentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A count of 0 or 1 throws, so only processes with at least two methods are accepted.
        /// </summary>
        public void SetPageData(IPaymentProcess paymentProcess)
        {
            if (paymentProcess.PaymentMethods.Count <= 1)
            {
                throw new InvalidOperationException();
            }

            // The process becomes the XAML binding source and is kept for the load, unload and
            // close handlers.
            this.DataContext = paymentProcess;
            _paymentProcess = paymentProcess;

            if (_paymentProcess.PaymentMethods != null)
            {
                foreach (var singlePayment in _paymentProcess.PaymentMethods)
                {
                    // Removing before adding keeps a handler from being attached twice if
                    // SetPageData runs again with the same methods.
                    singlePayment.PropertyChanged -= SinglePaymentPropertyChanged;
                    singlePayment.PropertyChanged += SinglePaymentPropertyChanged;
                }
            }

            _paymentProcess.CurrentPayingPaymentMethodChanged -= CurrentPayingPaymentMethodChanged;
            _paymentProcess.CurrentPayingPaymentMethodChanged += CurrentPayingPaymentMethodChanged;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // When no sub-page fits the current method, its payment starts here. When a sub-page
            // is shown, that page starts the payment itself; the coupon page calls PayAsync on
            // load.
            if (!LoadingPaymentItemPage(_paymentProcess))
            {
                _paymentProcess?.CurrentPayingPaymentMethod?.PayAsync();
            }
            // Logs the order number and every method as Name(Code), joined by commas.
            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn)
                .IsPaymentMode()
                .AddUIBehavior(GetType().Name, "Loaded").AddMessage(string.Join(",",_paymentProcess?.PaymentMethods?.Select(o => $"{o.PaymentViewModel?.PaymentName}({o.PaymentViewModel?.PaymentCode})"))));
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            // Detaches the handlers added in SetPageData so the process and its methods stop
            // calling into this page after unload.
            if (_paymentProcess.PaymentMethods != null)
            {
                foreach (var singlePayment in _paymentProcess.PaymentMethods)
                {
                    singlePayment.PropertyChanged -= SinglePaymentPropertyChanged;
                }
            }

            _paymentProcess.CurrentPayingPaymentMethodChanged -= CurrentPayingPaymentMethodChanged;
            if (_paymentProcess.CurrentPayingPaymentMethod != null)
            {
                _paymentProcess.CurrentPayingPaymentMethod.PropertyChanged -= SinglePaymentPropertyChanged;
            }
        }

        /// <summary>
        /// Closing is refused in three cases, checked in order. First, the shown sub-page has
        /// CanClosePage false while the current method is paying. Second, this page's close button
        /// is hidden while paying. Third, the process cannot exit the transaction yet. For example,
        /// during a coupon payment the first check cancels.
        /// </summary>
        protected override void OnWindowClosing(ref bool cancel)
        {
            var page = Frame?.Content as MultiPaymentPageBase;
            if (page != null && !page.CanClosePage && _paymentProcess?.CurrentPayingPaymentMethod?.IsPaying == true)
            {
                cancel = true;
                return;
            }
            if (_canClosePage == false && _paymentProcess?.CurrentPayingPaymentMethod?.IsPaying == true)
            {
                cancel = true;
                return;
            }

            if (_paymentProcess!=null && !_paymentProcess.CanExitTransaction)
            {
                // The exit is started without awaiting it and this close is cancelled; a later
                // close attempt checks CanExitTransaction again.
                _paymentProcess.ExitTransactionAsync();
                cancel = true;
            }
        }

        #region SinglePayment Event

        /// <summary>
        /// Each flag opens a loading overlay when it turns true and closes it when it turns false.
        /// Each overlay's id is kept in its own field so the matching overlay is closed.
        /// Dispatcher.Invoke runs the UI work on this page's thread, whichever thread raised the
        /// event.
        /// </summary>
        private void SinglePaymentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sender can implement both ISuspendablePayment and ISinglePayment, so both checks
            // run instead of an else-if.
            ISuspendablePayment suspending = sender as ISuspendablePayment;
            if (suspending != null)
            {
                if (e.PropertyName == nameof(ISuspendablePayment.IsSuspending))
                {
                    Dispatcher.Invoke(() =>
                    {
                        if (suspending.IsSuspending)
                        {
                            _suspendingLoadingViewId = LoadingView?.Show("处理中，请稍后...".Localize());
                        }
                        else
                        {
                            // The id check skips closing when no overlay was opened, such as a
                            // false value with no earlier true.
                            if (_suspendingLoadingViewId != null)
                            {
                                LoadingView?.Close(_suspendingLoadingViewId);
                                _suspendingLoadingViewId = null;
                            }
                        }
                    });
                }
            }

            ISinglePayment singlePayment = sender as ISinglePayment;
            if (singlePayment != null)
            {
                if (e.PropertyName == nameof(ISinglePayment.IsCanceling))
                {
                    Dispatcher.Invoke(() =>
                    {
                        if (singlePayment.IsCanceling)
                        {
                            _cancelLoadingViewId = LoadingView?.Show("正在取消，请稍后...".Localize());
                        }
                        else
                        {
                            if (_cancelLoadingViewId != null)
                            {
                                LoadingView?.Close(_cancelLoadingViewId);
                                _cancelLoadingViewId = null;
                            }
                        }
                    });
                }
                else if (e.PropertyName == nameof(ISinglePayment.IsRefunding))
                {
                    Dispatcher.Invoke(() =>
                    {
                        if (singlePayment.IsRefunding)
                        {
                            _refundLoadingViewId = LoadingView?.Show("正在取消，请稍后...".Localize());
                        }
                        else
                        {
                            if (_refundLoadingViewId != null)
                            {
                                LoadingView?.Close(_refundLoadingViewId);
                                _refundLoadingViewId = null;
                            }
                        }
                    });
                }
                else if (e.PropertyName == nameof(ISinglePayment.IsRepaying))
                {
                    Dispatcher.Invoke(() =>
                    {
                        if (singlePayment.IsRepaying)
                        {
                            _repayLoadingViewId = LoadingView?.Show("处理中，请稍后支付...".Localize(), null,null);
                        }
                        else
                        {
                            if (_repayLoadingViewId != null)
                            {
                                LoadingView?.Close(_repayLoadingViewId);
                                _repayLoadingViewId = null;
                            }
                        }
                    });
                }
                else if (e.PropertyName == nameof(ISinglePayment.IsPaying))
                {
                    // Once paying starts, the repay overlay is closed even if IsRepaying is still
                    // true. Clearing the id means a later IsRepaying false does nothing.
                    Dispatcher.Invoke(() =>
                    {
                        if (singlePayment.IsPaying)
                        {
                            if (_repayLoadingViewId != null)
                            {
                                LoadingView?.Close(_repayLoadingViewId);
                                _repayLoadingViewId = null;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Makes the same choice as OnLoaded for the newly current method: navigate to its
        /// sub-page, or start its payment directly.
        /// </summary>
        private void CurrentPayingPaymentMethodChanged(object sender, CurrentPayingPaymentMethodChangedEventArgs e)
        {
            IPaymentProcess paymentProcess = sender as IPaymentProcess;
            if (paymentProcess == null)
            {
                return;
            }

            if (!LoadingPaymentItemPage(paymentProcess))
            {
                e.CurrentPayingPaymentMethod?.PayAsync();
            }
        }

        /// <summary>
        /// Picks a sub-page from the current method's view model type, and the first matching check
        /// wins. It returns false without navigating when there is no view model, the type has no
        /// page, or a UnionPay view model has no device. Some types share a page: both MaiDan types
        /// and the common coupon type use the coupon page, and Deposit and ThirdPayImmediatePay use
        /// the immediate-pay page.
        /// </summary>
        private bool LoadingPaymentItemPage(IPaymentProcess paymentProcess)
        {
            var viewModel = paymentProcess?.CurrentPayingPaymentMethod?.PaymentViewModel;
            if (viewModel == null)
            {
                return false;
            }

            MultiPaymentPageBase page = null;
            if (viewModel is ObbeVanMaiDanPaymentViewModel || viewModel is MeiTuanMaiDanPaymentViewModel)
            {
                page = new CommonCouponMultiPaymentPage();
            }
            else if (viewModel is CustomerPointsPaymentViewModel)
            {
                page = new CustomerPointsMultiPaymentPage();
            }
            else if (viewModel is CommonCouponPaymentViewModel)
            {
                page = new CommonCouponMultiPaymentPage();
            }
            else if (viewModel is UnionPayViewModel)
            {
                if ((viewModel as UnionPayViewModel).HasDevice)
                {
                    page = new UnionPayMultiPaymentView();
                }
            }
            else if (viewModel is DepositPaymentViewModel)
            {
                page = new ThirdPayImmediatePayMultiPaymentPage();
            }
            else if (viewModel is ThirdPayImmediatePayViewModel)
            {
                page = new ThirdPayImmediatePayMultiPaymentPage();
            }
            else if (viewModel is ThirdPayPosScanCodePaymentViewModel)
            {
                page = new ThirdPayPosScanCodeMultiPaymentView();
            }
            else if (viewModel is LocalScanCodeRecordPaymentViewModel)
            {
                page = new LocalScanCodeMultiPaymentView();
            }
            else if (viewModel is ThirdPayCustomerScanCodePaymentViewModel)
            {
                page = new ThirdPayCustomerScanCodeMultiPaymentPage();
            }
            else if (viewModel is ThirdPayMultipleCardPaymentViewModel)
            {
                page = new ThirdPayMultipleCardMultiPaymentPage();
            }

            if (page != null)
            {
                // Data is set before Navigate so CurrentPayment is ready when the sub-page's load
                // handler runs.
                page.SetPageData(paymentProcess);
                Frame.Navigate(page);

                // These callbacks let the sub-page toggle this host's processing bar and close
                // button. The close-button callbacks also set _canClosePage, which OnWindowClosing
                // checks.
                page.HideProcessingBarCallback = (() =>
                {
                    ProcessingBar.Visibility = Visibility.Collapsed;
                });

                page.ShowProcessingBarCallback = (() =>
                {
                    ProcessingBar.Visibility = Visibility.Visible;
                });

                page.HideCloseButtonCallback = HideCloseButton;
                page.ShowCloseButtonCallback = ShowCloseButton;
                return true;
            }

            return false;
        }

        #endregion


        /// <summary>
        /// This handler only logs the click and reports counters. The customer-scan counter is
        /// reported whatever the paying state, while the POS-scan counter is reported only while
        /// paying.
        /// </summary>
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn)
                .IsPaymentMode()
                .AddUIBehavior($"{GetType().Name}.{Frame?.Content?.GetType()?.Name}.CloseButton", "Click")
                .AddMessage("关闭窗口"));

            if (_paymentProcess?.CurrentPayingPaymentMethod?.PaymentViewModel is ThirdPayCustomerScanCodePaymentViewModel)
            {
                DataReportServicesFactory.DataReportService.ReportCounter(Domain.Objects.DataReportKey.ThirdPayCustomerScanCodeBackButtonClick);
            }
            else if (_paymentProcess?.CurrentPayingPaymentMethod?.IsPaying == true && _paymentProcess?.CurrentPayingPaymentMethod?.PaymentViewModel is ThirdPayPosScanCodePaymentViewModel)
            {
                DataReportServicesFactory.DataReportService.ReportCounter(Domain.Objects.DataReportKey.ThirdPayPosScanCodeCloseButtonClick);
            }
        }

        private void HideCloseButton()
        {
            // While this is false, closing is refused for as long as the current method is paying.
            // Hidden keeps the button's layout space.
            _canClosePage = false;
            CloseButton.Visibility = Visibility.Hidden;
        }

        private void ShowCloseButton()
        {
            _canClosePage = true;
            CloseButton.Visibility = Visibility.Visible;
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            Logger.Info(LogBuilder.Create(_paymentProcess.OrderSn)
                .IsPaymentMode()
                .AddUIBehavior(GetType().Name, "Closed"));
        }

        /// <summary>
        /// Ids returned by LoadingView.Show for each kind of overlay; null means that overlay is
        /// not open.
        /// </summary>
        private string _suspendingLoadingViewId;
        private string _cancelLoadingViewId;
        private string _refundLoadingViewId;
        private string _repayLoadingViewId;
        private IPaymentProcess _paymentProcess;
        /// <summary>
        /// Stays true until a sub-page hides the close button.
        /// </summary>
        private bool _canClosePage = true;
    }
}
