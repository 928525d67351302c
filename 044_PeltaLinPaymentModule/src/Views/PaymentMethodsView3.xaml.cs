/*
 * A WPF view lays out payment or refund method toggle buttons in the pPayments grid, sets up the
 * partial-pay commands and logs user clicks. When the base class reports new method data,
 * OnOperateMethodDatasUpdated wraps it in a ZeroCopyCollection. It then sizes rows through
 * CaculateLayout and only after that assigns the collection as ItemsSource. CaculateLayout runs
 * again whenever the grid raises ActualPositionStart. A hint popup opens on
 * ShowEnableMultiPaymentHintEvent and a toast closes it after five seconds; both references are
 * captured from their Loaded events, so neither works before those fire.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit.Collections;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodsView3.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsView3 : OperateMethodsViewBase
    {
        /// <summary>
        /// Set by ToastPresenterLoadedHandler; while it is null, PopupOpenedHandler shows no toast
        /// and the popup stays open.
        /// </summary>
        ToastPresenter _toast;
        /// <summary>
        /// Set by PopupLoadedHandler; OpenPopup does nothing while it is null.
        /// </summary>
        private Popup _popup;

        public PaymentMethodsView3()
        {
            InitializeComponent();
            // The handler checks dispatcher access so that OpenPopup, which touches the popup,
            // runs on the view's thread whichever thread publishes the event.
            EventAggregatorFactory.GetInstance().GetEvent<ShowEnableMultiPaymentHintEvent>().Subscribe(
                ()=>
                {
                    var dispatcher = Dispatcher;
                    if (dispatcher != null && !dispatcher.CheckAccess())
                    {
                        // Off-thread publishers hand OpenPopup to the view's dispatcher instead of
                        // calling it directly.
                        Extensions.Invoke(dispatcher, new Action(OpenPopup));
                    }
                    else
                    {
                        OpenPopup();
                    }
                });
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Commands and visibilities are set only when the DataContext is a
            // PaymentPageViewModel; otherwise the buttons and bar are left as they are.
            PaymentPageViewModel vm = DataContext as PaymentPageViewModel;
            if (vm != null)
            {
                this.StartPayBtn.Command = new PartialPayCompletePaymentProcessCommand(vm);
                this.PartialPayBtn.Command = new PartialPayPaymentProcessCommand(vm);
                // The partial-pay entrance shows the multi-pay bar and hides confirm, and every
                // other entrance does the reverse; SetCurrentValue keeps any binding on
                // Visibility. CaculateLayout reads both visibilities, so these choices change the
                // row count.
                if (vm.Entrance == PaymentEntrance.PartialPay)
                {
                    btnConfirm.SetCurrentValue(UIElement.VisibilityProperty, System.Windows.Visibility.Collapsed);
                    this.MultiPayBar.SetCurrentValue(UIElement.VisibilityProperty, System.Windows.Visibility.Visible);
                }
                else
                {
                    btnConfirm.SetCurrentValue(UIElement.VisibilityProperty, System.Windows.Visibility.Visible);
                    this.MultiPayBar.SetCurrentValue(UIElement.VisibilityProperty, System.Windows.Visibility.Collapsed);
                }
            }
        }

        void OpenPopup()
        {
            // The popup opens only when captured, loaded and the view is visible; otherwise the
            // hint is dropped, not queued.
            if (this._popup != null && this._popup.IsLoaded && this.IsVisible )
            {
                this._popup.IsOpen = true;
            }
        }

        /// <summary>
        /// Confirm Command Dependency Property
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.Register("ConfirmCommand", typeof(ICommand), typeof(PaymentMethodsView3),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Confirm command.
        /// </summary>
        /// <value>
        /// The Confirm command.
        /// </value>
        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        private void PaymentMethodButtonClick(object sender, RoutedEventArgs e)
        {
            // The source is read from OriginalSource. A click whose DataContext is not an
            // OperateMethodData selects nothing and logs nothing.
            var button = e.OriginalSource as ToggleButton;
            var methodData = button?.DataContext as OperateMethodData;
            // Selection goes through the method's own SelectCommand; the rest of this handler only
            // logs and reports.
            methodData?.SelectCommand.Execute(null);
            var paymentVM = methodData?.DataSource as PaymentViewModel;
            if (paymentVM != null)
            {
                Logger.Info(LogBuilder.Create(paymentVM.PaymentPageViewModel)
                        .AddUIBehavior(GetType().Name + "." + paymentVM.PaymentName + "按钮", "Click")
                        .AddDescriptionTag("支付按钮")
                        .AddDescriptionTag(paymentVM.PaymentPageViewModel.UseSinglePaymentMode ? "单一支付" : "组合支付")
                        .AddDescriptionTag(String.Format("IsChecked:{0}", (sender as ToggleButton)?.IsChecked))
                    );

                // A usage counter is reported only for a virtual-currency or prepaid-card method
                // whose context already holds at least one used card of the matching kind.
                if (paymentVM.PaymentCode == (int)BasePaymentType.VirtualCurrency
                    && paymentVM?.Context?.UsedShoppingCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BusinessShoppingCardUsage);
                }
                else if (paymentVM.PaymentCode == (int)BasePaymentType.PrepaidCard
                    && paymentVM?.Context?.UsedPrepaidCards?.Any() == true)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BusinessPrepaidCardUsage);
                }
                // Returning here keeps a payment click from also being checked as a refund.
                return;
            }

            // Refund clicks get no single/combined mode tag and report no counters.
            var refundVM = methodData?.DataSource as RefundViewModel;
            if (refundVM != null)
            {
                Logger.Info(LogBuilder.Create(refundVM.PaymentPageViewModel)
                        .AddUIBehavior(GetType().Name + "." + refundVM.PaymentName + "按钮", "Click")
                        .AddDescriptionTag("退款按钮")
                        .AddDescriptionTag(String.Format("IsChecked:{0}", (sender as ToggleButton)?.IsChecked))
                    );
            }
        }

        private void pPayments_ActualPositionStart(object sender, EventArgs e)
        {
            // A null ItemsSource reaches CaculateLayout as null and takes its branch that uses
            // only the fixed-element rows.
            var list = (ZeroCopyCollection)pPayments.ItemsSource;
            CaculateLayout(list);
        }

        private void CaculateLayout(ZeroCopyCollection list)
        {
            // Visible fixed grid children reserve rows: btnConfirm adds 2 to onePageCount and 3 to
            // secPageCount, and every other visible child adds 1 to both.
            int onePageCount = 0;
            int secPageCount = 0;
            foreach (UIElement uie in pPayments.Items)
            {
                if (uie.Visibility == System.Windows.Visibility.Visible)
                {
                    if (uie == btnConfirm)
                    {
                        onePageCount += 2;
                        secPageCount += 3;
                    }
                    else
                    {
                        secPageCount += 1;
                        onePageCount += 1;
                    }
                }
            }

            if (list != null)
            {
                var total = list.SourceCount;

                // Thresholds assume three items per reserved row. With btnConfirm plus one other
                // visible child, onePageCount is 3 and secPageCount is 4, giving limits 9 and 12.
                // So 8 methods give 3 rows and 11 give 4. For 17, extra is 5, which rounds up to 2
                // lines of four, giving 6 rows.
                var twoPagesTotal = onePageCount * 3;
                var threePagesTotal = secPageCount * 3;
                int rowCnt = 0;
                if (total <= twoPagesTotal)
                {
                    rowCnt = onePageCount;
                }
                else if (total <= threePagesTotal)
                {
                    rowCnt = secPageCount;
                }
                else
                {
                    var extra = total - threePagesTotal;
                    var extraLine = extra / 4;
                    if (extra % 4 > 0)
                    {
                        extraLine += 1;
                    }

                    rowCnt = secPageCount + extraLine;
                }

                // Rows are capped at 5 while the multi-pay bar is shown and 6 otherwise; MaxHeight
                // then allows 60 per row.
                if(MultiPayBar.Visibility == Visibility.Visible)
                {
                    if (rowCnt > 5)
                    {
                        rowCnt = 5;
                    }
                }
                else if (rowCnt > 6)
                {
                    rowCnt = 6;
                }

                pPayments.RowCount = rowCnt;
                pPayments.MaxHeight = rowCnt * 60;
            }
            else
            {
                // Without a list, only the rows reserved by fixed elements are used.
                pPayments.RowCount = onePageCount;
                pPayments.MaxHeight = onePageCount * 60;
            }

            // With more rows than reserved, fixed elements take consecutive rows starting at
            // RowCount minus secPageCount, and the list fills the remaining cells. For example, 6
            // rows, 4 columns and secPageCount 4 give ViewSize 20 with fixed elements from row 2.
            if (secPageCount < pPayments.RowCount)
            {
                if (list != null)
                    list.ViewSize = pPayments.RowCount * pPayments.ColumnCount - secPageCount;
                int caculatedCount = pPayments.RowCount - secPageCount;
                foreach (UIElement uie in pPayments.Items)
                {
                    if (uie.Visibility == System.Windows.Visibility.Visible)
                    {
                        GridLayoutControl.SetRow(uie, caculatedCount);
                        caculatedCount++;
                    }
                }
            }
            else
            {
                // Otherwise fixed elements start at row 0 and the last column is withheld from
                // list items, so ViewSize is RowCount × (ColumnCount − 1).
                if (list != null)
                    list.ViewSize = pPayments.RowCount * (pPayments.ColumnCount - 1);
                int caculatedCount = 0;
                foreach (UIElement uie in pPayments.Items)
                {
                    if (uie.Visibility == System.Windows.Visibility.Visible)
                    {
                        GridLayoutControl.SetRow(uie, caculatedCount);
                        caculatedCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Both layout overrides forward straight to pPayments.
        /// </summary>
        protected override void ResumeLayout()
        {
            pPayments.ResumeLayout();
        }

        protected override void SuspendLayout()
        {
            pPayments.SuspendLayout();
        }

        protected override void OnOperateMethodDatasUpdated(ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            if (operateMethodDatas == null)
                return;
            // The mode switch shows only with more than one method and a non-empty Payments
            // collection.
            if (operateMethodDatas.Count > 1 && this.Payments.Any())
                gridSwitchPaymentMode.Visibility = System.Windows.Visibility.Visible;
            else
                gridSwitchPaymentMode.Visibility = System.Windows.Visibility.Collapsed;

            // The More button appears from 20 methods upward.
            if (operateMethodDatas.Count <= 19)
                btnMore.Visibility = System.Windows.Visibility.Collapsed;
            else
                btnMore.Visibility = System.Windows.Visibility.Visible;
            // The starting view size comes from the grid's current rows and columns minus 3.
            // CaculateLayout then resets RowCount and overwrites ViewSize before the list becomes
            // ItemsSource.
            var list = new ZeroCopyCollection(operateMethodDatas, 0, ((pPayments.RowCount * pPayments.ColumnCount) - 3));
            CaculateLayout(list);
            pPayments.ItemsSource = list;
        }

        void MoreClick(object sender, RoutedEventArgs e)
        {
            var ppvm = this.DataContext as PaymentPageViewModel;
            if (ppvm != null)
            {
                Logger.Info(LogBuilder.Create(ppvm)
                        .AddUIBehavior(GetType().Name + "更多按钮", "Click")
                    );
            }
            // Payments take precedence over refund methods; if neither has items, the click is
            // only logged.
            if (this.Payments != null && this.Payments.Any())
            {
                ppvm?.Controller?.OpenSelectPaymentMethodDialog();
            }
            else if (this.RefundMethods != null && this.RefundMethods.Any())
            {
                ppvm?.Controller?.OpenSelectRefundMethodDialog();
            }
        }

        void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            var ppvm = this.DataContext as PaymentPageViewModel;
            if (ppvm != null)
            {
                // Only logs the click, tagged as a refund or payment start; this handler runs no
                // action itself.
                Logger.Info(LogBuilder.Create(ppvm)
                       .AddUIBehavior(GetType().Name + ".确定按钮", "Click")
                       .AddDescriptionTag(ppvm.IsRefundMode ? "发起退款" : "发起支付")
                   );
            }
        }

        void SwitchPaymentModeClick(object sender, RoutedEventArgs e)
        {
            // The sender's DataContext must be a SelectPaymentMethodViewModel; anything else
            // throws a bare Exception.
            var vm = (sender as FrameworkElement)?.DataContext as SelectPaymentMethodViewModel;
            if (vm != null)
            {
                vm.ChangePaymentModeCommand.Execute(null);
                var ppvm = vm.PaymentPageViewModel;
                if (ppvm != null)
                {
                    Logger.Info(LogBuilder.Create(ppvm)
                       .AddUIBehavior(GetType().Name + ".组合支付按钮", "用户点击")
                   );
                    // The mode is read after ChangePaymentModeCommand runs, so the
                    // combined-payment counter counts switches that land in combined mode.
                    if (!ppvm.UseSinglePaymentMode)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BusinessCombinePaymentUsage);
                    }
                }

            }
            else
            {
                throw new Exception();
            }
        }

        private void ToastPresenterLoadedHandler(object sender, RoutedEventArgs e)
        {
            this._toast = sender as ToastPresenter;
        }
        private void PopupLoadedHandler(object sender, RoutedEventArgs e)
        {
            this._popup = sender as Popup;
        }

        private void PopupOpenedHandler(object sender, EventArgs e)
        {
            if (this._toast != null)
            {
                // The toast shows for five seconds, and its callback closes the captured popup.
                this._toast.Show(TimeSpan.FromSeconds(5), () =>
                {
                    this._popup.IsOpen = false;
                });
            }
        }

        private void NoticeMessageMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Shows a fixed localized notice owned by this view's window.
            PeltaLin.UIKit.Controls.MessageBox.OKShow(
                Window.GetWindow(this),
                "仅收款，不完成订单：只允许使用【在线支付】、【现金】和【自定义支付】。".Localize(), "提示".Localize());
        }
    }
}
