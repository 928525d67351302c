/*
 * Code-behind for a pre-order balance refund detail control. Refund text typed into a box becomes
 * a negative RequestRefundAmount on that box's RefundViewModel. The order amount text goes to the
 * TicketDiscountViewModel of the PaymentPageViewModel, which is taken from the control's
 * DataContext on load. Text changes update the view model live and skip unchanged values; losing
 * focus normalizes the amount and applies it with SetRefundAmount.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PreOrderBalanceRefundDetailView.xaml的交互逻辑
    /// </summary>
    public partial class PreOrderBalanceRefundDetailView : UserControlEx
    {
        private decimal? _previousInputRefundAmount;
        private PaymentPageViewModel _paymentPageViewModel;

        public PreOrderBalanceRefundDetailView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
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
            // Only moves keyboard focus to the order amount box so it can be edited; no amount is
            // changed here.
            Keyboard.Focus(OrderAmountTbx);
        }

        private void RequestRefundAmountTbxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            var vm = textBox.DataContext as RefundViewModel;
            if (vm != null)
            {
                decimal amount;
                if (decimal.TryParse(textBox.Text, out amount))
                {
                    vm.RequestRefundAmount = -Math.Abs(amount);
                }
                else
                {
                    // Empty or non-numeric text becomes 0. Either way, SetRefundAmount is then
                    // called with the normalized value.
                    vm.RequestRefundAmount = 0;
                }
                string msg = "";
                vm.SetRefundAmount(vm.RequestRefundAmount, out msg);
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
                // A lone inserted '.', as when typing "3" then ".", returns before parsing. The
                // view model keeps its previous amount until another edit follows.
                if (changedChar.AddedLength == 1 && textBox.Text.ElementAt(changedChar.Offset) == '.')
                {
                    return;
                }
            }

            var vm = textBox.DataContext as RefundViewModel;
            decimal amount;
            if (vm != null && decimal.TryParse(textBox.Text, out amount))
            {
                // Repeats are skipped: after "5" sets -5, changing the text to "-5" gives the same
                // value, so nothing is assigned.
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
