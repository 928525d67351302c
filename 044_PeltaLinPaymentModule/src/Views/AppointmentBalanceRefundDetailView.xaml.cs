/*
 * Code-behind for a refund detail control. It turns what the user types into a negative refund
 * amount on the RefundViewModel bound to the refund text box, and passes the order amount text to
 * the page's discount logic. The PaymentPageViewModel is taken from the control's DataContext in
 * OnLoaded, while each refund box uses its own DataContext. Typing updates RequestRefundAmount
 * live and skips repeated values; leaving the box applies the amount through SetRefundAmount.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// AppointmentBalanceRefundDetailView.xaml的交互逻辑
    /// </summary>
    public partial class AppointmentBalanceRefundDetailView : UserControlEx
    {
        /// <summary>
        /// Last amount pushed by the text-changed handler. It is null until the first parse, so the
        /// first valid entry always passes the repeat check.
        /// </summary>
        private decimal? _previousInputRefundAmount;
        private PaymentPageViewModel _paymentPageViewModel;

        public AppointmentBalanceRefundDetailView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            // Stays null when the DataContext is another type, and then OrderAmountLostFocus does
            // nothing.
            _paymentPageViewModel = DataContext as PaymentPageViewModel;
        }

        private void OrderAmountLostFocus(object sender, RoutedEventArgs e)
        {
            if (_paymentPageViewModel != null)
            {
                _paymentPageViewModel.TicketDiscountViewModel.DiscountByChangePrice(OrderAmountTbx.Text);
            }
        }

        private void EditPayableAmountClick(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(OrderAmountTbx);
        }

        private void RequestRefundAmountTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            { //框内点 空格 与组合快捷键空格事件冲突，统一处理
                var window = Window.GetWindow(sender as TextBox);
                // The window runs whatever command it has for Space, and marking the event handled
                // keeps the space character out of the box.
                window?.ExecuteCommandByShortcutKey(new KeyGesture(Key.Space));
                e.Handled = true;
            }
        }

        private void RequestRefundAmountTbxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            var vm = textBox.DataContext as RefundViewModel;
            if(vm != null)
            {
                decimal amount;
                if (decimal.TryParse(textBox.Text, out amount))
                {
                    // Refunds are kept negative whatever sign is typed: "12.5" and "-12.5" both
                    // become -12.5, and text that doesn't parse becomes 0.
                    vm.RequestRefundAmount = -Math.Abs(amount);
                }
                else
                {
                    vm.RequestRefundAmount = 0;
                }
                string msg = "";
                vm.SetRefundAmount(vm.RequestRefundAmount,out msg);
            }
        }

        private void RequestRefundAmountTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            if (e.Changes.Count == 1)
            {
                // 仅增加一个字符，防止先输入小数点造成的字符截取报错
                var changedChar = e.Changes.First();
                if (changedChar.AddedLength == 1 && textBox.Text.ElementAt(changedChar.Offset) == '.')
                {
                    return;
                }
            }

            var vm = textBox.DataContext as RefundViewModel;
            decimal amount;
            if (vm != null && decimal.TryParse(textBox.Text, out amount))
            {
                if ((-Math.Abs(amount)) == _previousInputRefundAmount)
                {
                    return;
                }

                _previousInputRefundAmount = -Math.Abs(amount);

                vm.RequestRefundAmount = -Math.Abs(amount);
            }
        }
    }
}
