/*
 * Lays out up to fifteen payment or refund methods in PaymentMethodListView1, padding with
 * placeholders to 9, 12 or 15 slots when all fit, and showing a More button when they don't. The
 * base class calls OnOperateMethodDatasUpdated with each new collection, which is copied into the
 * child list rather than bound. Handlers use the PaymentPageViewModel from DataContext for logging
 * and Controller calls. The constructor subscribes to the multi-payment hint event.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Events;
using PeltaLin.PaymentModule.Implementations;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodsView5.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsView5 : OperateMethodsViewBase
    {
        #region ConfirmCommand

        /// <summary>
        /// ConfirmCommand 的 DependencyProperty。
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.Register(nameof(ConfirmCommand), typeof(ICommand), typeof(PaymentMethodsView5), new PropertyMetadata(null));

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
        /// Visibility is tested when the event is published, so a hidden instance of this view
        /// ignores the hint.
        /// </summary>
        public PaymentMethodsView5()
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
        /// By total count: up to 9 pad to 9 (6 get 3 placeholders, empty gets 9), 10 to 12 pad to
        /// 12 (11 get 1), 13 to 15 pad to 15 (14 get 1), and over 15 shows the first 15 plus the
        /// More button (30 show 15). A null collection returns before the reset, keeping the
        /// previous list and button state.
        /// </summary>
        protected override void OnOperateMethodDatasUpdated(System.Collections.ObjectModel.ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            if (operateMethodDatas == null) return;
            // Reset on every update so that only the overflow branch leaves the button showing;
            // Hidden still reserves its layout space.
            MorePaymentButton.Visibility = Visibility.Hidden;
            int allCapacity = 15;
            var orderedList = operateMethodDatas.Take(allCapacity).ToList();
            // The child list is reused, so it must be emptied before refilling or items from
            // earlier updates would stay.
            PaymentMethodListView1.OperateMethodDatas.Clear();

            // Taken from the full collection because orderedList is capped at 15 and cannot tell
            // whether more exist.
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
                // orderedList holds exactly the first 15 items, so all are added; the remainder is
                // reachable only through the More dialog.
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
        /// The payment dialog wins whenever Payments has items; the refund dialog opens only when
        /// there are none. With both empty, or a DataContext that is not a PaymentPageViewModel, no
        /// dialog opens.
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
        /// Only records the click, tagged by IsRefundMode; ConfirmCommand is not called from here.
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
        /// UseSinglePaymentMode is read after the command has run, so the counter is reported only
        /// when the toggle has just switched to combined mode. If the sender's DataContext is not a
        /// SelectPaymentMethodViewModel, this throws.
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
