/*
 * Shows up to seven payment or refund methods in one list view beside an on-screen keyboard,
 * padding with placeholders, and switches to six methods plus a More button when there are more.
 * The keyboard's confirm action logs the click and forwards it to this view's bindable
 * ConfirmCommand. The remaining handlers log the clicks and open the full selection dialog through
 * the PaymentPageViewModel's Controller, or toggle the payment mode and report a counter. A shared
 * event shows a five-second toast only while the view is visible.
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
    /// PaymentMethodsWithKeyboardView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsWithKeyboardView : OperateMethodsViewBase
    {
        public PaymentMethodsWithKeyboardView()
        {
            InitializeComponent();

            // The handler does nothing while this view is hidden, so only a visible view shows the
            // toast.
            EventAggregatorFactory.GetInstance().GetEvent<ShowEnableMultiPaymentHintEvent>().Subscribe(() =>
            {
                if (this.IsVisible)
                {
                    Toast.Show(TimeSpan.FromSeconds(5), null);
                }
            });//订阅显示组合支付激活提示的事件

            //计算器
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                // The click is logged first and then forwarded to ConfirmCommand. The forward is
                // skipped when ConfirmCommand is unset or when CanExecute(null) returns false.
                var pageViewModel = (this.DataContext as PaymentPageViewModel);
                if (pageViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(pageViewModel).AddUIBehavior(this.GetType().Name + ".确定按钮", "Click").AddMessage(pageViewModel.IsRefundMode ? "发起退款" : "发起支付"));
                }
                if (this.ConfirmCommand != null && this.ConfirmCommand.CanExecute(null))
                    this.ConfirmCommand.Execute(null);
            });
        }

        #region ConfirmCommand

        /// <summary>
        /// This is set from outside the class; the keyboard confirm action set up in the
        /// constructor is its only caller here.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.Register("ConfirmCommand", typeof(ICommand), typeof(PaymentMethodsWithKeyboardView), new PropertyMetadata(null));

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
        protected override void OnOperateMethodDatasUpdated(ObservableCollection<OperateMethodData> operateMethodDatas
            )
        {
            // A null list returns early, leaving the previous items, the button visibility and the
            // column span unchanged.
            if (operateMethodDatas == null)
            {
                return;
            }
            // Seven or fewer methods hide the More button and let the list span both grid columns.
            // Up to 3 items are padded to 3 entries, and 4 to 7 items to 7. For example, 2 items
            // get 1 placeholder, 5 get 2, and an empty list gets 3.
            if (operateMethodDatas.Count() <= 7)
            {
                this.MorePaymentButton.Visibility = System.Windows.Visibility.Collapsed;
                this.PaymentMethodListView.SetValue(Grid.ColumnSpanProperty, 2);
                var currentList = operateMethodDatas.Take(7).ToList();
                this.PaymentMethodListView.OperateMethodDatas.Clear();
                foreach (var data in currentList)
                {
                    this.PaymentMethodListView.OperateMethodDatas.Add(data);
                }
                if (currentList.Count <= 3)
                {
                    //第一层補空值
                    for (int i = 0; i < 3 - currentList.Count; i++)
                    {
                        this.PaymentMethodListView.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                    }
                }
                else if (currentList.Count <= 7)
                {
                    //第一層補空值
                    for (int i = 0; i < 7 - currentList.Count; i++)
                    {
                        this.PaymentMethodListView.OperateMethodDatas.Add(OperateMethodDataFactory.CreatePlaceholder());
                    }
                }
            }
            else //方式超过7个
            {
                // Above seven methods, the list drops to one grid column and shows only the first
                // 6, with no placeholders. For example, 10 methods show 6, and the rest are
                // reachable through the More button.
                this.MorePaymentButton.Visibility = Visibility.Visible;
                this.PaymentMethodListView.SetValue(Grid.ColumnSpanProperty, 1);
                var currentList = operateMethodDatas.Take(6).ToList();
                this.PaymentMethodListView.OperateMethodDatas.Clear();

                foreach (var data in currentList)
                {
                    this.PaymentMethodListView.OperateMethodDatas.Add(data);
                }
            }
        }
        #endregion

        #region Event Handlers
        private void MoreClick(object sender, RoutedEventArgs e)
        {
            // Logging needs a PaymentPageViewModel. The payment dialog takes priority, and the
            // refund dialog opens only when Payments is null or empty.
            var pageViewModel = (this.DataContext as PaymentPageViewModel);
            if (pageViewModel != null)
            {
                Logger.Info(LogBuilder.Create(pageViewModel).AddUIBehavior(this.GetType().Name + ".更多按钮", "Click"));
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

        private void SwitchPaymentModeClick(object sender, RoutedEventArgs e)
        {
            // The view model comes from the clicked element's DataContext. Any other sender or
            // DataContext throws a plain Exception.
            var selectModel = (sender as FrameworkElement)?.DataContext as SelectPaymentMethodViewModel;
            if (selectModel != null)
            {
                selectModel.ChangePaymentModeCommand.Execute(null);
                var pageViewModel = selectModel.PaymentPageViewModel;
                if (pageViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(pageViewModel).AddUIBehavior(this.GetType().Name + ".组合支付按钮", "Click"));
                    // The flag is checked after the mode command has run, so the counter counts
                    // clicks that leave the page out of single-payment mode.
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
