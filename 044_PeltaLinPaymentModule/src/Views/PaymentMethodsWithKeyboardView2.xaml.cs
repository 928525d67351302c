/*
 * Shows the payment or refund methods in a fixed-size grid with a numeric keyboard, and forwards
 * the keyboard's confirm to a bindable command after logging it. The grid is rebuilt whenever the
 * method list changes. Short lists are padded with placeholders and long ones are truncated, and
 * the More button opens a full selection dialog. A hint event opens a popup, and a toast closes it
 * after five seconds. Both the popup and the toast are captured from their Loaded events, so the
 * hint only shows after both have loaded.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentMethodsWithKeyboardView2.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentMethodsWithKeyboardView2 : OperateMethodsViewBase
    {
        /// <summary>
        /// ConfirmCommand defaults to null, and the keyboard's confirm does nothing until a command
        /// is bound.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.Register(nameof(ConfirmCommand), typeof(ICommand), typeof(PaymentMethodsWithKeyboardView2), new PropertyMetadata(null));

        private ToastPresenter _toast;
        private Popup _popup;

        public PaymentMethodsWithKeyboardView2()
        {
            this.InitializeComponent();
            // The hint event may be published off the UI thread, while the popup must be touched
            // on it, so the call is marshalled through Dispatcher.Invoke and runs synchronously.
            EventAggregatorFactory.GetInstance().GetEvent<ShowEnableMultiPaymentHintEvent>().Subscribe(() =>
            {
                var dispatcher = Dispatcher;
                if (dispatcher != null && !dispatcher.CheckAccess())
                {
                    dispatcher.Invoke(OpenPopup);
                }
                else
                {
                    OpenPopup();
                }
            });
            // Logs a payment or a refund according to IsRefundMode, then runs the bound command
            // only when CanExecute(null) allows it.
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                var vm = DataContext as PaymentPageViewModel;
                if (vm != null)
                {
                    Logger.Info(LogBuilder.Create(vm).AddUIBehavior(GetType().Name + ".确定按钮", "Click").AddMessage(vm.IsRefundMode ? "发起退款" : "发起支付"));
                }
                if (ConfirmCommand != null && ConfirmCommand.CanExecute(null))
                {
                    ConfirmCommand.Execute(null);
                }
            });


        }

        public ICommand ConfirmCommand
        {
            get => (ICommand)GetValue(ConfirmCommandProperty);
            set => SetValue(ConfirmCommandProperty, value);
        }

        protected override void OnOperateMethodDatasUpdated(
            ObservableCollection<OperateMethodData> operateMethodDatas)
        {
            if (operateMethodDatas == null)
            {
                return;
            }

            // Three or fewer methods use a 3-slot grid and more use a 9-slot grid. For example, 2
            // methods give 3 slots, and 5 give 9.
            int operateMethodDataCount =
                operateMethodDatas.Count() > 3
                    ? 9
                    : 3;

            if (operateMethodDatas.Count() <= operateMethodDataCount)
            {
                var payMethodDatas = operateMethodDatas.Take(operateMethodDataCount).ToList();

                this.PaymentMethodListView.OperateMethodDatas.Clear();
                foreach (var operateMethodData in payMethodDatas)
                {
                    this.PaymentMethodListView.OperateMethodDatas.Add(operateMethodData);
                }

                // Pads the grid with placeholders so every slot is filled. For example, 5 methods
                // in 9 slots get 4 placeholders, and 3 methods in 3 slots get none.
                if (payMethodDatas.Count <= operateMethodDataCount)
                {
                    for (int i = 0; i < operateMethodDataCount - payMethodDatas.Count; i++)
                    {
                        this.PaymentMethodListView.OperateMethodDatas.Add(
                            OperateMethodDataFactory.CreatePlaceholder());
                    }
                }
            }
            else
            {
                // With more than 9 methods, only the first 9 are shown and no placeholders are
                // added. The remaining methods are reached through the More dialog.
                var payMethodDatas = operateMethodDatas.Take(operateMethodDataCount).ToList();

                this.PaymentMethodListView.OperateMethodDatas.Clear();
                foreach (var operateMethodData in payMethodDatas)
                {
                    this.PaymentMethodListView.OperateMethodDatas.Add(operateMethodData);
                }
            }
        }
        private void MoreClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PaymentPageViewModel;
            if (vm != null)
            {
                Logger.Info(LogBuilder.Create(vm).AddUIBehavior(GetType().Name + ".更多按钮", "Click"));
            }

            // Payments take precedence over refund methods. When both lists are null or empty,
            // nothing opens.
            if (Payments is not null && Payments.Any())
            {
                vm?.Controller?.OpenSelectPaymentMethodDialog();
            }
            else if (RefundMethods is not null && RefundMethods.Any())
            {
                vm?.Controller?.OpenSelectRefundMethodDialog();
            }
        }

        private void SwitchPaymentModeClick(object sender, RoutedEventArgs e)
        {
            // The button's DataContext must be a SelectPaymentMethodViewModel; any other sender
            // throws.
            if (sender is FrameworkElement element && element.DataContext is SelectPaymentMethodViewModel vm)
            {
                vm.ChangePaymentModeCommand.Execute(null);

                var paymentPageViewModel = vm.PaymentPageViewModel;
                if (paymentPageViewModel != null)
                {
                    Logger.Info(LogBuilder.Create(paymentPageViewModel).AddUIBehavior(GetType().Name + ".组合支付按钮", "Click"));

                    // This check runs after the mode-change command, so it reads the new mode. The
                    // combined-payment counter therefore counts only switches into combined mode.
                    if (!paymentPageViewModel.UseSinglePaymentMode)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.UseCombinePayment, 1);
                    }
                }
            }
            else
            {
                throw new Exception();
            }
        }

        private void OpenPopup()
        {
            // The hint is dropped when the popup has not loaded yet or this view is hidden.
            if (_popup is { IsLoaded: true } && IsVisible)
            {
                _popup.IsOpen = true;
            }
        }

        private void ToastPresenterLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Keeps the toast for PopupOpenedHandler, and stays null if the sender is not a
            // ToastPresenter.
            _toast = sender as ToastPresenter;
        }

        private void PopupLoadedHandler(object sender, RoutedEventArgs e)
        {
            // Keeps the popup so OpenPopup and the toast callback can open and close it.
            _popup = sender as Popup;
        }

        private void PopupOpenedHandler(object sender, EventArgs e)
        {
            if (_toast != null)
            {
                // Shows the toast for five seconds, and its completion callback closes the popup.
                _toast.Show(TimeSpan.FromSeconds(5), () =>
                {
                    _popup.IsOpen = false;
                });
            }
        }
    }
}
