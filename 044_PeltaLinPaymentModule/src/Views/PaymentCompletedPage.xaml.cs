/*
 * Shows the result of a finished payment process and lets the cashier close the page or print a
 * ticket first. SetPageData stores the process view model and binds the page to it. OnLoaded and
 * the shortcut setup both read that stored model, so it has to be set first or they do nothing
 * extra. The change and balance panels take their data from the first cash payment, and their
 * visibility depends on its change amount. After the window closes, the main payment window is
 * closed through the process's controller.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentCompletedPage.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentCompletedPage : WindowPage
    {
        private PaymentsProcessViewModel _paymentProcessViewModel = null;

        public PaymentCompletedPage()
        {
            InitializeComponent();
        }

        public void SetPageData(PaymentsProcessViewModel paymentProcessViewModel)
        {
            this._paymentProcessViewModel = paymentProcessViewModel;

            this.DataContext = this._paymentProcessViewModel;

            // Binds to the first cash payment, or to null if there is none. The balance panel on
            // the next line shares this same cash payment as its context.
            this.ChangeAmountInfo.DataContext = this._paymentProcessViewModel.Payments.FirstOrDefault(item => item is CashPaymentViewModel);

            //消费者余额
            this.CustomerBalanceChangeAmountInfo.DataContext = ChangeAmountInfo.DataContext;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            this.ShowPaymentDetail();
        }

        //显示支付明细
        private void ShowPaymentDetail()
        {
            if (_paymentProcessViewModel == null)
            {
                return;
            }

            ReadOnlyObservableCollection<PaymentViewModel> payments = _paymentProcessViewModel.Payments;

            //检查是否有找零
            var cashPayment = payments.OfType<CashPaymentViewModel>().FirstOrDefault();

            // A single cash payment with change, for example ChangeAmount 5, shows both the change
            // and the detail list and returns early. With several payments and change, the balance
            // panel is shown only when CustomerBalanceChangeAmount > 0, and the code falls through
            // to the list decision.
            if (cashPayment != null && cashPayment.ChangeAmount > 0 && payments.Count == 1)
            {
                ChangeAmountInfo.Visibility = Visibility.Visible;

                PaimentDetailList.Visibility = Visibility.Visible;
                return;
            }
            else if (cashPayment != null && cashPayment.ChangeAmount > 0)
            {
                ChangeAmountInfo.Visibility = Visibility.Visible;
                //如果找零后还有消费者余额，显示找零后消费者余额
                if (cashPayment.CustomerBalanceChangeAmount > 0)
                {
                    CustomerBalanceChangeAmountInfo.Visibility = Visibility.Visible;
                }
            }

            // The list is hidden only if every payment is a record payment and there is no cash
            // change; any change > 0 makes the predicate false, so the list shows. An empty
            // payment list makes All true, so the list is hidden.
            if (payments.All(item => item.IsRecordPayment 
                && (cashPayment == null || cashPayment.ChangeAmount == 0)))
            {
                PaimentDetailList.Visibility = Visibility.Collapsed;
            }
            else
            {
                PaimentDetailList.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Space always closes. Enter is registered only if the view model is already set and
        /// printing on completion is enabled when this runs.
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            List<ShortcutKeyInfo> shortcutKeyInfoList = new List<ShortcutKeyInfo>();

            //关闭窗口
            ShortcutKeyInfo closeKeyInfo =
               new ShortcutKeyInfo(new KeyGesture(Key.Space), () => base.CloseWindow());
            shortcutKeyInfoList.Add(closeKeyInfo);

            //打印并关闭窗口
            if (_paymentProcessViewModel != null && _paymentProcessViewModel.IsPrintTicketOnPaymentCompletedEnabled)
            {
                ShortcutKeyInfo printAndCloseWindowKeyInfo =
                    new ShortcutKeyInfo(new KeyGesture(Key.Return), this.PrintTicketAndCloseWindow);
                shortcutKeyInfoList.Add(printAndCloseWindowKeyInfo);
            }

            return shortcutKeyInfoList;
        }

        private void PrintClick(object sender, RoutedEventArgs e)
        {
            this.PrintTicketAndCloseWindow();
        }

        private void PrintTicketAndCloseWindow()
        {
            // The print command runs before the close, and the close happens whether or not
            // printing is enabled.
            if (_paymentProcessViewModel != null && _paymentProcessViewModel.IsPrintTicketOnPaymentCompletedEnabled)
            {
                _paymentProcessViewModel.PrintTicketOnPaymentCompletedCommand.Execute(null);
            }

            base.CloseWindow();
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            //interesting, when UIKit.WindowClose() occurred error, 
            //StoreOrder is already cleaned up
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (_paymentProcessViewModel != null)
                    {
                        _paymentProcessViewModel.Controller.ClosePaymentMainWindow();
                    }
                }
            ));
        }
    }
}
