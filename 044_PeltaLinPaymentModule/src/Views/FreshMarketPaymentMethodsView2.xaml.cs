/*
 * Shows up to fifteen payment or refund methods in the child list PaymentMethodListView1, padding
 * with placeholders to 9, 12 or 15 slots when all methods fit, and showing a More button when they
 * don't. The base class calls OnOperateMethodDatasUpdated with each new collection, which is
 * copied into the child list rather than bound. Click handlers take the PaymentPageViewModel from
 * DataContext to log the action and call its Controller. The constructor subscribes to the
 * multi-payment hint event.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// FreshMarketPaymentMethodsView.xaml 的交互逻辑
    /// </summary>
    public partial class FreshMarketPaymentMethodsView2 : OperateMethodsViewBase
    {
        #region ConfirmCommand

        /// <summary>
        /// ConfirmCommand 的 DependencyProperty。
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.Register(nameof(ConfirmCommand), typeof(ICommand), typeof(FreshMarketPaymentMethodsView2), new PropertyMetadata(null));

        /// <summary>
        /// 获取或设置 ConfirmCommand 属性。
        /// </summary>
        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// The handler checks IsVisible when the event is published, so the toast appears only on
        /// an instance that is currently shown.
        /// </summary>
        public FreshMarketPaymentMethodsView2()
        {
            InitializeComponent();

            EventAggregatorFactory.GetInstance().GetEvent<ShowEnableMultiPaymentHintEvent>().Subscribe(() =>
            {
                if (this.IsVisible)
                {
                    Toast.Show(TimeSpan.FromSeconds(5), null);
                }
            });
        }

        /// <summary>
        /// By total count: 0 to 9 pad to 9 (6 get 3 placeholders, empty gets 9), 10 to 12 pad to 12
        /// (10 get 2), 13 to 15 pad to 15 (13 get 2), and over 15 shows the first 15 with the More
        /// button and no placeholders (20 show 15). A null collection returns before anything is
        /// reset, so the previous list and button state remain.
        /// </summary>
        protected override void OnOperateMethodDatasUpdated(System.Collections.ObjectModel.ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            if (operateMethodDatas == null) return;
            // Reset on every update so that only the overflow branch leaves the button showing;
            // Hidden still reserves its layout space.
            MorePaymentButton.Visibility = Visibility.Hidden;
            int allCapacity = 15;
            var orderedList = operateMethodDatas.Take(allCapacity).ToList();
            // The child list is reused across updates, so without clearing, new items would pile
            // onto the old ones.
            PaymentMethodListView1.OperateMethodDatas.Clear();

            // Counted on the full collection because orderedList is capped at 15 and could never
            // reveal overflow.
            int totalCount = operateMethodDatas.Count();

            if (totalCount <= allCapacity)
            {
                if (orderedList.Count <= 12)
                {
                    foreach (var o in orderedList)
                    {
                        PaymentMethodListView1.OperateMethodDatas.Add(o);
                    }
                    if (orderedList.Count <= 9)//支付方式是6个，显示9个  
                    {
                        for (int i = 0; i < 9 - orderedList.Count; i++)
                        {
                            PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                        }
                    }
                    else if (orderedList.Count <= 12)//支付方式是10个，显示12个
                    {
                        for (int i = 0; i < 12 - orderedList.Count; i++)
                        {
                            PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                        }
                    }
                }
                else
                {
                    if (orderedList.Count <= allCapacity)
                    {
                        int i = 0;
                        foreach (var o in orderedList)
                        {
                            PaymentMethodListView1.OperateMethodDatas.Add(o);
                            i++;
                        }

                        for (int j = 0; j < allCapacity - orderedList.Count; j++)
                        {
                            PaymentMethodListView1.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                        }
                    }
                }
            }
            else
            {
                int i = 0;
                // orderedList already holds exactly the first 15 items, so all of them are added
                // and the rest are reached only through the More dialog.
                MorePaymentButton.Visibility = Visibility.Visible;
                foreach (var payment in orderedList)
                {
                    if (i >= allCapacity)
                    {
                        break;
                    }
                    PaymentMethodListView1.OperateMethodDatas.Add(payment);
                    i++;
                }
            }
        }

        /// <summary>
        /// Payments take precedence: the refund dialog opens only when there are no payments. When
        /// both are empty, or DataContext is not a PaymentPageViewModel, no dialog opens.
        /// </summary>
        private void MoreClick(object sender, RoutedEventArgs e)
        {
            var pageViewModel = this.DataContext as PaymentPageViewModel;
            if (pageViewModel != null)
            {
                Logger.Info(LogBuilder.Create(pageViewModel)
                    .AddUIBehavior(GetType().Name + "更多按钮", "Click"));
            }

            if (Payments != null && Payments.Any())
            {
                //打开支付方式选择弹窗
                pageViewModel?.Controller?.OpenSelectPaymentMethodDialog();
            }
            else if (RefundMethods != null && RefundMethods.Any())
            {
                //打开退款方式选择弹窗
                pageViewModel?.Controller?.OpenSelectRefundMethodDialog();
            }
        }

        /// <summary>
        /// Only logs the click, tagged by IsRefundMode; this handler does not invoke ConfirmCommand
        /// itself.
        /// </summary>
        private void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            var pageViewModel = this.DataContext as PaymentPageViewModel;
            if (pageViewModel != null)
            {
                Logger.Info(LogBuilder.Create(pageViewModel)
                    .AddUIBehavior(GetType().Name + ".确定按钮", "Click")
                    .AddDescriptionTag(pageViewModel.IsRefundMode ? "发起退款" : "发起支付"));
            }
        }

        /// <summary>
        /// The command runs before UseSinglePaymentMode is read, so the counter is reported only
        /// when the toggle has just left single mode. A sender whose DataContext is not a
        /// SelectPaymentMethodViewModel makes this throw.
        /// </summary>
        private void SwitchPaymentModeClick(object sender, RoutedEventArgs e)
        {
            var selectPaymentMethodViewModel = (sender as FrameworkElement)?.DataContext as SelectPaymentMethodViewModel;
            if (selectPaymentMethodViewModel != null)
            {
                selectPaymentMethodViewModel.ChangePaymentModeCommand.Execute(null);
                var pageViewModel = selectPaymentMethodViewModel.PaymentPageViewModel;
                if (pageViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(pageViewModel)
                        .AddUIBehavior(GetType().Name + ".组合支付按钮", "用户点击"));
                    //多支付模式开关按钮点开的时候，就认为开启了多支付模式
                    if (!pageViewModel.UseSinglePaymentMode)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.PaymentModeSwitch);
                    }
                }
            }
            else
            {
                throw new Exception();
            }
        }
    }
}
