/*
 * Dialog page where the cashier enters a cash payment amount for a CashPaymentViewModel, which
 * SetPageData supplies before the page loads. On load the text box is filled with the requested
 * amount, and the preset-amount buttons overwrite it. Confirm, from the button or the Enter key,
 * asks the view model to accept the amount and closes only if it does. Cancel closes directly.
 * Afterwards the caller reads IsCanceled to learn how the dialog ended.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// InputCashPayAmountPage.xaml 的交互逻辑
    /// </summary>
    public partial class InputCashPayAmountPage : WindowPage
    {
        private CashPaymentViewModel _cashPaymentViewModel;

        /// <summary>
        /// Starts true, so any close other than a successful confirm reports as canceled, including
        /// the cancel command and a window close.
        /// </summary>
        public bool IsCanceled { get; private set; } = true;

        public InputCashPayAmountPage()
        {
            InitializeComponent();

            KeyboardCtrl.CancelCommand = new CloseWindowCommand(this);
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                // When the view model rejects the amount the window stays open, so the user can
                // correct it.
                if (_cashPaymentViewModel != null && _cashPaymentViewModel.ConfirmPayAmount())
                {
                    IsCanceled = false;

                    CloseWindow();
                }
            });
        }

        public void SetPageData(CashPaymentViewModel cashPaymentViewModel)
        {
            _cashPaymentViewModel = cashPaymentViewModel;

            DataContext = _cashPaymentViewModel;
        }

        protected override void OnLoaded()
        {
            if (_cashPaymentViewModel != null)
            {
                InputPayAmountTbx.Text = _cashPaymentViewModel.RequestPayAmount?.ToString();
            }
        }
        
        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            
            // Drops the view-model reference on close; after that, confirm and the amount buttons
            // do nothing because of their null checks.
            _cashPaymentViewModel = null;
        }

        private void InputPayAmountClick(object sender, RoutedEventArgs e)
        {
            var source = e.Source as Button;
            if (source != null && _cashPaymentViewModel != null)
            {
                // The button's content becomes the amount text; a button without content clears
                // the box. Focus moves back to the box so typing continues there.
                this.InputPayAmountTbx.Text = source.Content?.ToString() ?? string.Empty;
                Keyboard.Focus(this.InputPayAmountTbx);
            }
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>()
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter),() =>
                {
                    KeyboardCtrl?.ConfirmCommand?.Execute(null);
                })
            };
        }
    }
}
