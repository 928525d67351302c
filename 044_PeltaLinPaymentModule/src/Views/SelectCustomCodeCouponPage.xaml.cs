/*
 * Lets the user set a quantity for a custom-code coupon through a numeric box and confirm it with
 * keyboard commands. SetData binds the view model and seeds the box with its quantity, or with 1
 * when that quantity is zero or less.
 */
using System.Linq;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectCustomCodeCouponPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCustomCodeCouponPage : WindowPage
    {
        private CustomCodeCouponViewModel _customCodeCouponViewModel;

        public SelectCustomCodeCouponPage()
        {
            InitializeComponent();

            // The keyboard's confirm runs Confirm, and its cancel closes the page through the
            // close-window command.
            Keyboard.ConfirmCommand = new ActionCommand(Confirm);
            Keyboard.CancelCommand = new UIKit.Commands.CloseWindowCommand(this);
        }

        public void SetData(CustomCodeCouponViewModel customCodeCouponViewModel)
        {
            _customCodeCouponViewModel = customCodeCouponViewModel;

            DataContext = _customCodeCouponViewModel;

            NumericBox.Value = _customCodeCouponViewModel.Quantity > 0 ? _customCodeCouponViewModel.Quantity : 1;
        }

        private void Confirm()
        {
            int quantity = (int)NumericBox.Value;
            // Negative input is clamped to 0.
            if (quantity < 0)
            {
                quantity = 0;
            }

            _customCodeCouponViewModel.Quantity = quantity;

            // A positive quantity on an unselected coupon must be selected first, and if Select
            // returns false the page stays open. A quantity of 0 confirms without selecting.
            if (_customCodeCouponViewModel.Quantity > 0 && !_customCodeCouponViewModel.IsSelected)
            {
                if (!_customCodeCouponViewModel.Select())
                {
                    return;
                }
            }

            DialogResult = MessageBoxResult.Confirmed;
            CloseWindow();
        }
    }
}
