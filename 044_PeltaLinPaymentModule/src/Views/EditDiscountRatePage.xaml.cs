/*
 * Edits a discount rate in a window driven by its keyboard control. Confirm saves through the view
 * model and closes with an OK result, while every other close runs the view model's cancel
 * command.
 */
using PeltaLin.UIKit;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;
using UIControls = PeltaLin.UIKit.Controls;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Views
{
    public partial class EditDiscountRatePage : UIControls.WindowPage
    {
        public EditDiscountRatePage()
        {
            InitializeComponent();
            this.KeyboardCtrl.CancelCommand = new UIKit.Commands.RelayCommand(CancelHandler);
            this.KeyboardCtrl.ConfirmCommand = new UIKit.Commands.RelayCommand(ConfirmHandler);
        }

        protected override void OnLoaded()
        {
            // Selecting all text on load lets the first keystroke replace the current rate.
            this.InputBox.SelectAll();
        }

        private void DiscountRateCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            this.InputBox.Focus();
        }

        private void CancelHandler()
        {
            this.CloseWindow();
        }

        private void ConfirmHandler()
        {
            // When the DataContext is not an EditDiscountRateViewModel, confirm does nothing and
            // the window stays open.
            if (this.DataContext is EditDiscountRateViewModel viewModel)
            {
                viewModel.SaveSettingsCommand.Execute(null);
                DialogResult = UIControls.MessageBoxResult.OK;
                CloseWindow();
            }
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            // The cancel button ends up here too, because it closes without setting OK.
            if (DialogResult != UIControls.MessageBoxResult.OK)
            {
                (this.DataContext as EditDiscountRateViewModel)?.CancelCommand.Execute(null);
            }
        }
    }
}
