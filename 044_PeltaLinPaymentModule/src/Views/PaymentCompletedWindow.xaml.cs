/*
 * Window shown once a payment process has finished, summing up the result. SetPageData stores the
 * process as the data context and binds the first cash payment's view model to both change
 * sections. OnLoaded then decides which sections are visible. Space closes the window. When manual
 * ticket printing is enabled, Enter or the print button marks the ticket for printing and then
 * closes. Loading, closing and each action are logged against the order number.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.ShortcutKey;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using Action = System.Action;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Key = System.Windows.Input.Key;
using System.Windows.Input;
using PeltaLin.Domain.Events;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 支付完成窗口
    /// </summary>
    public partial class PaymentCompletedWindow : WindowEx
    {
        IPaymentProcess _paymentProcess;

        public PaymentCompletedWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 设置支付完成窗口的数据
        /// </summary>
        public void SetPageData(IPaymentProcess paymentProcess)
        {
            _paymentProcess = paymentProcess;
            DataContext = _paymentProcess;

            var paymentViewModels = _paymentProcess.PaymentMethods.Select(item => item.PaymentViewModel).ToList();


            // 找出找零项
            ChangeAmountInfo.DataContext = paymentViewModels.FirstOrDefault(item => item is CashPaymentViewModel);
            CustomerBalanceChangeAmountInfo.DataContext = ChangeAmountInfo.DataContext;
        }


        protected override void OnLoaded()
        {
            base.OnLoaded();

            ShowPaymentDetail();

            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).IsPaymentMode().AddUIBehavior(this.GetType().Name, "Loaded"));
        }


        /// <summary>
        /// The change section is shown whenever cash change is above zero. The customer-balance
        /// section also needs more than one payment method. For example, cash alone with change 5
        /// shows only the change; cash plus another method with change 5 and balance change 2 shows
        /// both.
        /// </summary>
        void ShowPaymentDetail()
        {
            if (_paymentProcess == null)
            {
                return;
            }
            var paymentViewModels = _paymentProcess.PaymentMethods.Select(item => item.PaymentViewModel).ToList();

            // 找出找零项
            var cashPaymentViewModel = paymentViewModels.OfType<CashPaymentViewModel>().FirstOrDefault();

            // 找零金额大于0
            if (cashPaymentViewModel != null && cashPaymentViewModel.ChangeAmount > 0 && paymentViewModels.Count == 1)
            {
                // 显示找零项
                this.ChangeAmountInfo.Visibility = Visibility.Visible;
            }
            else if (cashPaymentViewModel != null && cashPaymentViewModel.ChangeAmount > 0)
            {
                // 显示找零项
                this.ChangeAmountInfo.Visibility = Visibility.Visible;
                if (cashPaymentViewModel.CustomerBalanceChangeAmount > 0)
                {
                    this.CustomerBalanceChangeAmountInfo.Visibility = Visibility.Visible;
                }
            }

            // Forces a layout pass so the child's RenderSize reflects the visibility set above. If
            // the child still has zero height, the whole detail area is hidden.
            this.UpdateLayout();

            if (this.PaymentDetailInfo.Child?.RenderSize.Height == 0)
            {
                this.PaymentDetailInfo.Visibility = Visibility.Hidden;
            }
        }


        /// <summary>
        /// Space is always bound; Enter is added only if the process allows manual ticket printing
        /// when this is configured.
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            var list = new List<ShortcutKeyInfo>();

            list.Add(new ShortcutKeyInfo(new System.Windows.Input.KeyGesture(Key.Space), () =>
            {
                Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).IsPaymentMode().AddUIBehavior(this.GetType().Name + ".关闭", "ShortcutKey"));
                this.Close();
            }));

            if (_paymentProcess != null && _paymentProcess.ManualPrintTicketOnPayCompletedEnable)
            {
                list.Add(new ShortcutKeyInfo(new System.Windows.Input.KeyGesture(Key.Return), () =>
                {
                    Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).IsPaymentMode().AddUIBehavior(this.GetType().Name + ".打印并关闭", "ShortcutKey"));
                    PrintTicketAndCloseWindow();
                }));
            }

            return list;
        }


        private void PrintClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).IsPaymentMode().AddUIBehavior(this.GetType().Name + ".打印并关闭按钮", "Click"));
            this.PrintTicketAndCloseWindow();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).IsPaymentMode().AddUIBehavior(this.GetType().Name + ".关闭按钮", "Click"));
        }


        void PrintTicketAndCloseWindow()
        {
            // The print flag is set only when manual printing is enabled, but the window closes in
            // every case.
            if (_paymentProcess != null && _paymentProcess.ManualPrintTicketOnPayCompletedEnable)
            {
                _paymentProcess.SetPrintTicketOnPayCompleted(true);
            }
            this.Close();
        }


        protected override void OnClosed()
        {
            base.OnClosed();

            Logger.Info(LogBuilder.Create(_paymentProcess?.OrderSn).IsPaymentMode().AddUIBehavior(this.GetType().Name, "Closed"));
        }

        private void PassProductClick(object sender, RoutedEventArgs e)
        {
            // Raises RequestCustomerEvent with FromType 3.
            new RequestCustomerEvent().RaiseEvent(new RequestCustomerArgs() { FromType = 3 });
        }
    }
}
