/*
 * Lays out the payment or refund methods handed to the base class's update hook across two list
 * views, padding with placeholders so that PaymentMethodListView1 keeps a fixed size for up to 20
 * methods, and showing the More button when there are more than 20. The click handlers expect a
 * PaymentPageViewModel as DataContext for logging and for opening the full selection dialog
 * through its Controller. The mode-switch handler instead reads a SelectPaymentMethodViewModel
 * from the clicked element, runs its command and reports a counter. A shared event makes the view
 * show a toast for five seconds.
 */
using PeltaLin.Core;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodsView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsView : OperateMethodsViewBase
    {
        public PaymentMethodsView()
        {
            InitializeComponent();

            // The handler does nothing while this view is hidden, so the five-second toast only
            // appears on a view the user can currently see.
            EventAggregatorFactory.GetInstance().GetEvent<ShowEnableMultiPaymentHintEvent>().Subscribe(() =>
            {
                if (this.IsVisible)
                {
                    Toast.Show(TimeSpan.FromSeconds(5), null);
                }
            });//订阅显示组合支付激活提示的事件            
        }

        #region ConfirmCommand

        /// <summary>
        /// This is registered with a null default, and no handler in this class invokes it; the
        /// confirm click handler below only logs.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.Register("ConfirmCommand", typeof(ICommand), typeof(PaymentMethodsView), new PropertyMetadata(null));

        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        #endregion

        #region Property Changed Handlers


        /// <summary>
        /// 支付/退款方式列表的变化通知方法。
        /// </summary>
        /// <param name="operateMethodDatas"></param>
        protected override void OnOperateMethodDatasUpdated(ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            // A null list returns before either list view is cleared, so both keep whatever they
            // showed before.
            if (operateMethodDatas == null)
            {
                return;
            }
            // At most limit (20) items are used. allCount, not the trimmed list, decides between
            // the fixed layouts and the overflow layout.
            var allCount = operateMethodDatas.Count();
            var limit = 20;
            var currentList = operateMethodDatas.Take(limit).ToList();

            // Both lists are emptied on every update, so the items and placeholders are rebuilt
            // from scratch each time.
            this.PaymentMethodListView1.OperateMethodDatas.Clear();
            this.PaymentMethodListView2.OperateMethodDatas.Clear();
            if (allCount <= limit)
            {
                // Up to 12 methods all go to PaymentMethodListView1, padded to 9 or to 12 entries.
                // For example, 7 items get 2 placeholders, and 10 items also get 2 to reach 12.
                if (currentList.Count <= 12)
                {
                    foreach (var data in currentList)
                    {
                        this.PaymentMethodListView1.OperateMethodDatas.Add(data);
                    }
                    if (currentList.Count <= 9)
                    {
                        for (int i = 0; i < 9 - currentList.Count; i++)
                        {
                            this.PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                        }
                        return;
                    }
                    // This check always holds here because the outer branch already caps the count
                    // at 12, so it covers 10 to 12 items.
                    if (currentList.Count <= 12)
                    {
                        for (int i = 0; i < 12 - currentList.Count; i++)
                        {
                            this.PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                        }
                        return;
                    }
                }
                else if (currentList.Count <= 16)
                {
                    // For 13 to 16 items, the first 4 go to PaymentMethodListView2 and the rest
                    // plus placeholders fill PaymentMethodListView1 to 12. For example, 14 items
                    // give 4 in the second list, 10 in the first and 2 placeholders.
                    int index = 0;
                    foreach (var data in currentList)
                    {
                        if (index < 4)
                        {
                            this.PaymentMethodListView2.OperateMethodDatas.Add(data);
                        }
                        else
                        {
                            this.PaymentMethodListView1.OperateMethodDatas.Add(data);
                        }
                        index++;
                    }
                    for (int i = 0; i < 16 - currentList.Count; i++)
                    {
                        this.PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                    }
                    return;
                }
                else if (currentList.Count <= limit)
                {
                    // For 17 to 20 items, the first 8 go to PaymentMethodListView2, so
                    // PaymentMethodListView1 again ends at 12 entries. For example, 18 items give
                    // 8 and 10, plus 2 placeholders.
                    int index = 0;
                    foreach (var data in currentList)
                    {
                        if (index < 8)
                        {
                            this.PaymentMethodListView2.OperateMethodDatas.Add(data);
                        }
                        else
                        {
                            this.PaymentMethodListView1.OperateMethodDatas.Add(data);
                        }
                        index++;
                    }
                    for (int i = 0; i < limit - currentList.Count; i++)
                    {
                        this.PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                    }
                    return;
                }
            }
            else // 方式超过20个
            {
                // For more than 20 methods, the first 4 go to PaymentMethodListView2 and indexes 4
                // through 18 go to PaymentMethodListView1. That lists 19 items; the 20th one taken
                // is skipped by the break, and no placeholders are added.
                int index = 0;
                this.MorePaymentButton.Visibility = System.Windows.Visibility.Visible;
                foreach (var data in currentList)
                {
                    if (index < 4)
                    {
                        this.PaymentMethodListView2.OperateMethodDatas.Add(data);
                    }
                    else
                    {
                        if (index >= limit - 1)
                            break;
                        this.PaymentMethodListView1.OperateMethodDatas.Add(data);
                    }
                    index++;
                }
            }
        }
        #endregion

        #region Event Handlers
        private void MoreClick(object sender, RoutedEventArgs e)
        {
            // Logging is skipped without a PaymentPageViewModel. The dialog prefers payment
            // methods and opens the refund dialog only when Payments is null or empty; it does
            // nothing when both lists are empty.
            var pageViewModel = (this.DataContext as PaymentPageViewModel);
            if (pageViewModel != null)
            {
                Logger.Info(LogBuilder.Create(pageViewModel).AddUIBehavior(this.GetType().Name + "更多按钮", "Click"));
            }
            if (this.Payments != null && this.Payments.Any())
            {
                (this.DataContext as PaymentPageViewModel)?.Controller?.OpenSelectPaymentMethodDialog();
            }
            else if (this.RefundMethods != null && this.RefundMethods.Any())
            {
                (this.DataContext as PaymentPageViewModel)?.Controller?.OpenSelectRefundMethodDialog();
            }
        }

        /// <summary>
        /// 点击确定支付/退款方式的处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            // This only records the click, tagged by whether the page is in refund mode.
            var pageViewModel = (this.DataContext as PaymentPageViewModel);
            if (pageViewModel != null)
            {
                Logger.Info(LogBuilder.Create(pageViewModel).AddUIBehavior(this.GetType().Name + ".确定按钮", "Click").AddDescriptionTag(pageViewModel.IsRefundMode ? "发起退款" : "发起支付"));
            }
        }

        private void SwitchPaymentModeClick(object sender, RoutedEventArgs e)
        {
            // The view model comes from the clicked element's DataContext, not from this view's.
            // Any other sender or DataContext throws a plain Exception.
            var selectModel = (sender as FrameworkElement)?.DataContext as SelectPaymentMethodViewModel;
            if (selectModel != null)
            {
                selectModel.ChangePaymentModeCommand.Execute(null);
                var pageViewModel = selectModel.PaymentPageViewModel;
                if (pageViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(pageViewModel).AddUIBehavior(this.GetType().Name + ".组合支付按钮", "用户点击"));
                    // The flag is read after ChangePaymentModeCommand has run, so the counter is
                    // reported only when the page is out of single-payment mode after the click.
                    if (!pageViewModel.UseSinglePaymentMode)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.EVENT_SWITCHTOMULTIMEPAYMENT_CLICK, 1);
                    }
                }
            }else
            {
                throw new Exception();
            }
        }
        #endregion
    }
}
