/*
 * Payment or refund method panel paired with a numeric keyboard. When the method list changes, it
 * resizes the grid and shows the single/combined mode switch and a More button when there is room
 * for them. It binds only as many methods as the remaining slots allow, and More opens the full
 * selection dialog instead. Keyboard confirm logs the action and forwards to the bindable
 * ConfirmCommand. A multi-payment hint event opens a popup, and a toast closes it after five
 * seconds. Clicks on method buttons are logged, and usage counters are reported for gift cards,
 * prepaid cards and combined payment.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Collections;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodsWithKeyboardView3.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsWithKeyboardView3 : OperateMethodsViewBase
    {
        /// <summary>
        /// Registered with a null default, so the keyboard's confirm only logs until a command is
        /// bound.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.Register(
        "ConfirmCommand", typeof(ICommand), typeof(PaymentMethodsWithKeyboardView3), new PropertyMetadata(null));

        public PaymentMethodsWithKeyboardView3()
        {
            InitializeComponent();

            // The event may be raised off the UI thread, so the handler first re-dispatches
            // synchronously to this view's dispatcher before touching the popup.
            EventAggregatorFactory.GetInstance()
                .GetEvent<ShowEnableMultiPaymentHintEvent>()
                .Subscribe(() =>
                {
                    var dispatcher = this.Dispatcher;
                    if (dispatcher != null && !dispatcher.CheckAccess())
                    {
                        dispatcher.Invoke(new Action(() =>
                        {
                            OpenPopup();
                        }));
                        return;
                    }
                    OpenPopup();
                });

            #region 组件命令
            // Logging happens even when ConfirmCommand is missing or cannot execute; the message
            // tells refund from payment by the page view model's IsRefundMode.
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                var viewModel = DataContext as PaymentPageViewModel;
                if (viewModel != null)
                {
                    Logger.Info(
                        LogBuilder.Create(viewModel)
                        .AddUIBehavior($"{GetType().Name}.确定按钮", "Click")
                        .AddMessage(viewModel.IsRefundMode ? "发起退款" : "发起支付"));
                }
                
                if (ConfirmCommand != null && ConfirmCommand.CanExecute(null))
                {
                    ConfirmCommand.Execute(null);
                }
            });
            #endregion
        }

        /// <summary>
        /// 确认命令
        /// </summary>
        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        #region 按钮点击事件
        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as ToggleButton;

            // The clicked toggle's DataContext must be an OperateMethodData, since SelectCommand
            // is invoked on it without a null check; selection runs before anything is logged.
            var arg = (button?.DataContext as OperateMethodData);
            arg.SelectCommand.Execute(null);

            var paymentViewModel = (button?.DataContext as OperateMethodData)?.DataSource as PaymentViewModel;
            if (paymentViewModel != null)
            {
                Logger.Info(
                    LogBuilder.Create(paymentViewModel.PaymentPageViewModel)
                    .AddUIBehavior($"{GetType().Name}.{paymentViewModel.PaymentName}按钮", "Click")
                    .AddDescriptionTag($"支付按钮").AddDescriptionTag(paymentViewModel.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付")
                    .AddDescriptionTag($"IsChecked:{((sender as ToggleButton)?.IsChecked)?.ToString() ?? String.Empty}"));
                
                // 使用礼品卡统计
                if (paymentViewModel.PaymentCode == (int)PaymentMethod.ShoppingCard && paymentViewModel?.Context?.UsedShoppingCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.PaymentUseGiftCard, 1);
                }

                if (paymentViewModel.PaymentCode == (int)PaymentMethod.PrepaidCard && paymentViewModel?.Context?.UsedPrepaidCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.PaymentUsePrepaidCard, 1);
                }
            }
            else
            {
                // A data source that is neither a PaymentViewModel nor a RefundViewModel is still
                // selected, but nothing is logged for it.
                var refundMethodViewModel = (button?.DataContext as OperateMethodData)?.DataSource as RefundViewModel;
                if (refundMethodViewModel != null)
                {
                    Logger.Info(
                        LogBuilder.Create(refundMethodViewModel.PaymentPageViewModel)
                        .AddUIBehavior($"{GetType().Name}.{refundMethodViewModel.PaymentName}按钮", "Click").AddDescriptionTag($"退款按钮")
                        .AddDescriptionTag($"IsChecked:{((sender as ToggleButton)?.IsChecked)?.ToString() ?? String.Empty}"));
                }
            }
        }
        #endregion

        /// <summary>
        /// With more than 3 methods the grid gets 6 rows, the keyboard moves to row 2 and 8 method
        /// slots are available; otherwise the grid gets 5 rows, the keyboard sits at row 1 and 4
        /// slots are available. The mode switch takes one slot, and if the methods still outnumber
        /// the slots left, the More button takes another. Example: 9 payment methods give 8 slots,
        /// minus 1 for the switch leaves 7; since 9 &gt; 7, More is shown and maxRow becomes 6.
        /// With 4 methods, 8 − 1 = 7 slots are enough, so More stays hidden.
        /// </summary>
        protected override void OnOperateMethodDatasUpdated(
            System.Collections.ObjectModel.ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            if (operateMethodDatas == null)
            return;

            int maxRow;
            if (operateMethodDatas.Count > 3)
            {
                pPayments.RowCount = 6;
                pPayments.ColumnCount = 4;
                maxRow = 8;
                GridLayoutControl.SetRow(gridKeyboard, 2);
            }
            else
            {
                pPayments.RowCount = 5;
                pPayments.ColumnCount = 4;
                maxRow = 4;
                GridLayoutControl.SetRow(gridKeyboard, 1);
            }

            //如果支付方式总数大于1且存在支付方式viewmodel则显示组合支付相关的按钮区域
            if (operateMethodDatas.Count > 1 && Payments != null && Payments.Any())
            {
                gridSwitchPaymentMode.Visibility = Visibility.Visible;
                maxRow--;
            }
            else
            {
                gridSwitchPaymentMode.Visibility = Visibility.Collapsed;
            }

            if (operateMethodDatas.Count > maxRow)
            {
                maxRow--;
                btnMore.Visibility = Visibility.Visible;
            }else
            {
                btnMore.Visibility = Visibility.Collapsed;
            }

            // The collection is built over the same list from index 0, with maxRow as the number
            // of method slots left.
            var payments = new ZeroCopyCollection(operateMethodDatas, 0, maxRow);
            pPayments.ItemsSource = payments;
        }

        private void MoreClick(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as PaymentPageViewModel;
            if (viewModel != null)
            {
                Logger.Info(
                    LogBuilder.Create(viewModel)
                    .AddUIBehavior($"{GetType().Name}.更多按钮", "Click"));
            }

            // Payments take precedence over refunds, so the refund dialog opens only when there
            // are no payments; with neither, the click only logs.
            if (Payments != null && Payments.Any())
            {
                viewModel?.Controller?.OpenSelectPaymentMethodDialog();
            }
            else if (RefundMethods != null && RefundMethods.Any())
            {
                viewModel?.Controller?.OpenSelectRefundMethodDialog();
            }
        }

        private void SwitchPaymentModeClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as FrameworkElement;
            var vm = btn?.DataContext as SelectPaymentMethodViewModel;
            if (vm != null)
            {
                vm.ChangePaymentModeCommand.Execute(null);
                var paymentPageViewModel = vm.PaymentPageViewModel;
                if (paymentPageViewModel != null)
                {
                    Logger.Info(
                        LogBuilder.Create(paymentPageViewModel)
                        .AddUIBehavior($"{GetType().Name}.组合支付按钮", "Click"));

                    // Checked after the mode command has run, so the counter counts each switch
                    // into combined mode.
                    if (!paymentPageViewModel.UseSinglePaymentMode)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.PaymentSortGroupPayment, 1);
                    }
                }
            }
            else
            {
                // Any other DataContext on the clicked element throws.
                throw new Exception();
            }
        }
        
        /// <summary>
        /// Opens only once the popup has loaded and this view is visible; otherwise the hint is
        /// dropped rather than queued.
        /// </summary>
        private void OpenPopup()
        {
            if (_popup != null && _popup.IsLoaded && IsVisible)
            {
                _popup.IsOpen = true;
            }
        }

        #region Popup页面提示
        private ToastPresenter _toast;
        private void ToastPresenterLoadedHandler(object sender, RoutedEventArgs e)
        {
            _toast = sender as ToastPresenter;
        }

        private Popup _popup;
        private void PopupLoadedHandler(object sender, RoutedEventArgs e)
        {
            _popup = sender as Popup;
        }

        /// <summary>
        /// The toast closes the popup after five seconds; if no toast has loaded yet, the popup
        /// stays open.
        /// </summary>
        private void PopupOpenedHandler(object sender, EventArgs e)
        {
            _toast?.Show(TimeSpan.FromSeconds(5), () =>
            {
                _popup.IsOpen = false;
            });
        }
        #endregion

        /// <summary>
        /// Keyboard keys are sized as a 4×4 grid, with three spacings between four cells, using the
        /// payment grid's spacing. Example: a height of 400 with row spacing 8 gives (400 − 24) / 4
        /// = 94 per key.
        /// </summary>
        private void gridKeyboard_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var height = (gridKeyboard.ActualHeight - (pPayments.RowSpacing * 3)) / 4;
            var width = (gridKeyboard.ActualWidth - (pPayments.ColumnSpacing * 3)) / 4;
            NumericKeyboardOptions.SetButtonHeight(KeyboardCtrl, height);
            NumericKeyboardOptions.SetButtonWidth(KeyboardCtrl, width);
        }

        /// <summary>
        /// Places the visible items from the bottom up. Walking back from the last item, each item
        /// takes the rows just above the one placed before it, so the list ends on the bottom row.
        /// Example: with RowCount 5, three visible one-row items land in rows 4, 3 and 2. Start
        /// rows are clamped at 0, so items that do not fit all stack in row 0. Hidden items keep
        /// their current row.
        /// </summary>
        private void pPayments_ActualPositionStart(object sender, EventArgs e)
        {
            //自动调整折行
            int rowPositionStart = pPayments.RowCount;
            for (int i = pPayments.Items.Count - 1; i >= 0 ; i--)
            {
                var content = pPayments.Items[i];
                if (content.Visibility != Visibility.Visible)
                {
                    continue;
                }
                rowPositionStart -= GridLayoutControl.GetRowSpan(content);
                if (rowPositionStart < 0)
                {
                    rowPositionStart = 0;
                }
                GridLayoutControl.SetRow(content, rowPositionStart);
            }
        }
    }
}
