/*
 * Window page that shows a deposit balance and lists the order's payments as refund methods, each
 * shown as a name with its amount. Names come from the pay-method switches in the payment
 * repository, matched by payment code. OnWindowClosing cancels any close that doesn't go through
 * InternalCloseWindow, which CloseWindowClick calls.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// DepositRefundView.xaml 交互逻辑
    /// </summary>
    public partial class DepositRefundView : WindowPage
    {
        private bool _internalCloseWindow;

        public DepositRefundView()
        {
            InitializeComponent();
        }

        public void SetPageData(DepositBalanceRefundCalculateContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            DepositTxt.Text = context.DepositInfo.balance.ToString();
            var paymentList = context.GetOrderPayments();
            var paymentMethodList = new List<string>();
            if (paymentList != null)
            {
                // With no registered repository the switch list is empty, and every payment falls
                // back to showing its raw payment code.
                var allPaymentMethodSwitch = ObjectsContainer.GetObject<IPaymentRepository>(false)?.GetAllPayments(false, false, false) ?? new List<PayMethodSwitch>();
                foreach (var item in paymentList)
                {
                    var payMethod = allPaymentMethodSwitch.FirstOrDefault(o => o.PayMethodCode == item.PaymentCode);
                    if (payMethod != null)
                    {
                        // ShowName is used when it is non-empty, otherwise PayName. The name goes
                        // into the localized name-and-amount pattern with the payment's PayAmount.
                        paymentMethodList.Add(string.Format(LocalizeExtensions.Localize("{0}（{1}元）", "PeltaLin.PaymentModule"), string.IsNullOrEmpty(payMethod.ShowName) ? payMethod.PayName : payMethod.ShowName, item.PayAmount));
                    }
                    else
                    {
                        paymentMethodList.Add(string.Format(LocalizeExtensions.Localize("{0}（{1}元）", "PeltaLin.PaymentModule"), item.PaymentCode, item.PayAmount));
                    }
                }
            }

            RefundMethodList.ItemsSource = paymentMethodList;
        }

        protected override void OnWindowClosing(ref bool cancel)
        {
            if (_internalCloseWindow)
            {
                cancel = false;
            }
            else
            {
                cancel = true;
            }
        }

        private void CloseWindowClick(object sender, RoutedEventArgs e)
        {
            InternalCloseWindow();
        }

        private void InternalCloseWindow()
        {
            _internalCloseWindow = true;
            CloseWindow();
            // Resetting the flag right after closing means any later close attempt not made here
            // is cancelled again.
            _internalCloseWindow = false;
        }
    }
}
