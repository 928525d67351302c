/*
 * Inline editor for the payable amount of a PaymentPageViewModel held in DataContext. A mouse
 * press on the grid enters edit mode: it opens the popup keyboard, masks a NavigationWindowEx,
 * makes the box editable and keeps focus on it. Confirming applies the typed value as a
 * price-change discount and reselects the first selected payment. Cancelling restores the current
 * amount. Both paths leave edit mode and fire the off-callback.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;
using System.Linq;

namespace PeltaLin.PaymentModule.Views.SimplePayment
{
    public partial class PayableAmountView : UserControl
    {
        public PayableAmountView()
        {
            InitializeComponent();

            // Keyboard confirm reuses the Enter path, so null sender and arguments are passed.
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                PayableAmountTextBoxPressEnter(null, null);
            });
            // Cancel leaves edit mode first and then resets the text to PayableAmount, dropping
            // whatever was typed.
            KeyboardCtrl.CancelCommand = new ActionCommand(() =>
            {
                TurnOffEditPayableAmountMode();

                var viewmodel = this.DataContext as PaymentPageViewModel;
                if (viewmodel != null)
                {
                    PayableAmountTbx.Text = viewmodel.PayableAmount.ToString();
                }
            });
        }

        //用于响应只有修改应收金额时发生的外部事件
        public Action TurnOnEditPayableAmountModeCallback { get; set; }
        //用于响应只有修改应收金额后关闭修改模式时发生的外部事件
        public Action TurnOffEditPayableAmountModeCallback { get; set; }

        private void TurnOnEditPayableAmountMode()
        {
            KeyboardPopup.IsOpen = true;

            // The mask is toggled only when the hosting window is a NavigationWindowEx; other
            // hosts get no mask.
            NavigationWindowEx paymentWindow = Window.GetWindow(this) as NavigationWindowEx;
            if (paymentWindow != null)
            {
                paymentWindow.IsMaskEnabled = true;
            }
            PayableAmountTbx.IsHitTestVisible = true;
            PayableAmountTbx.SwallowTabKey = true;
            // The whole text is selected so that typing replaces the old amount.
            PayableAmountTbx.SelectAll();

            AlwaysGetKeyboardFocusBehavior.IsEnabled = true;

            if (TurnOnEditPayableAmountModeCallback != null)
            {
                TurnOnEditPayableAmountModeCallback();
            }
        }

        //关闭应收金额的修改状态
        private void TurnOffEditPayableAmountMode()
        {
            // This reverses each step of turning edit mode on. Confirm and cancel both call it, so
            // the off-callback fires on either.
            KeyboardPopup.IsOpen = false;

            NavigationWindowEx paymentWindow = Window.GetWindow(this) as NavigationWindowEx;
            if (paymentWindow != null)
            {
                paymentWindow.IsMaskEnabled = false;
            }
            this.PayableAmountTbx.SwallowTabKey = false;
            AlwaysGetKeyboardFocusBehavior.IsEnabled = false;

            PayableAmountTbx.IsHitTestVisible = false;

            if (TurnOffEditPayableAmountModeCallback != null)
            {
                TurnOffEditPayableAmountModeCallback();
            }
        }

        //输入新的应收金额
        private void PayableAmountTextBoxPressEnter(object sender, EventArgs e)
        {
            // The new price is applied before edit mode is turned off.
            ChangePrice(PayableAmountTbx.Text);
            TurnOffEditPayableAmountMode();
        }

        private void GridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TurnOnEditPayableAmountMode();
        }

        //修改商品价格
        private void ChangePrice(string newPrice)
        {
            PaymentPageViewModel _viewModel = this.DataContext as PaymentPageViewModel;
            if (_viewModel == null)
            {
                return;
            }
            var _selectedPayments = _viewModel.SelectedPayments;
            // The first selected payment is captured before the discount changes and is reselected
            // afterwards. With no selection, only the discount is applied.
            PaymentViewModel pivm = _selectedPayments.FirstOrDefault();
            _viewModel.TicketDiscountViewModel.DiscountByChangePrice(newPrice);
            if (pivm != null)
            {
                pivm.SelectCommand.Execute(null);
            }
        }
        //抹零
        public void WipeZero()
        {
            var viewmodel = this.DataContext as PaymentPageViewModel;
            // For example, a PayableAmount of 99.5 becomes "99" and goes through the same
            // price-change path as typed input.
            ChangePrice(Math.Floor(viewmodel.PayableAmount).ToString());
        }
    }
}
