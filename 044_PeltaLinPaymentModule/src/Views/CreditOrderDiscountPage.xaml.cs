/*
 * Code-behind for a dialog that applies a discount to a credit order by one of three methods, each
 * on its own tab: a rate, a deduction amount or a changed price. As the user types, each text box
 * passes its text to the matching view model command. Any ErrorInfo that follows is shown as a
 * toast. Closing without the keyboard confirm calls Cancel when the data context is an
 * OrderOperateViewModel. Switching tabs after load resets the entered discount.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.Core;
using PeltaLin.PaymentModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using TextBox = System.Windows.Controls.TextBox;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// CreditOrderDiscountPage.xaml 的交互逻辑
    /// </summary>
    public partial class CreditOrderDiscountPage
    {

        private bool _internalUpdateDiscountRate;
        public CreditOrderDiscountPage()
        {
            InitializeComponent();
            // IsConfirm is set before the confirm command runs, so if the window closes as a
            // result, OnWindowClosed does not cancel the operation.
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() => { IsConfirm = true; (DataContext as OrderOperateViewModel)?.ConfirmCommand?.Execute(null); });
            KeyboardCtrl.CancelCommand = new CloseWindowCommand(this);
        }

        /// <summary>
        /// Stays false until the keyboard confirm is used; OnWindowClosed reads it to decide
        /// whether to cancel.
        /// </summary>
        public bool IsConfirm { get; set; }

        public void SetPageData(CreditTicketDiscountViewModel creditTicketDiscountViewModel)
        {
            DataContext = creditTicketDiscountViewModel;
            if (creditTicketDiscountViewModel != null)
            {
                // Opens the tab for the current method. DiscountRate and any method not listed
                // fall back to the rate tab.
                switch (creditTicketDiscountViewModel.CurrentDiscountMethod)
                {
                    case DiscountMethods.ChangePrice:
                        ChangePriceTabItem.IsSelected = true;
                        break;
                    case DiscountMethods.Deduction:
                        DeductionTabItem.IsSelected = true;
                        break;
                    case DiscountMethods.DiscountRate:
                    default:
                        DiscountRateTabItem.IsSelected = true;
                        break;
                }
            }

            // Fills the preset rate buttons from the shared settings view model. With a null view
            // model, the null-conditional gives the list null.
            DiscountRateList.ItemsSource = creditTicketDiscountViewModel?.PaymentPageViewModel.PaymentSettingsViewModel.EditDiscountRateViewModel.DiscountRateItems;
        }

        protected override void OnWindowClosed()
        {
            if (!IsConfirm)
            {
                (DataContext as OrderOperateViewModel)?.Cancel();
            }
            base.OnWindowClosed();
        }

        private void DeductionAmountTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox)) { return; }
            // Only text the user types is handled. Text set from code while the box lacks focus,
            // as in DiscountRateRadioButtonChecked, does not run the command again.
            if (!textBox.IsFocused) { return; }
            if (!(DataContext is CreditTicketDiscountViewModel creditTicketDiscountViewModel))
            {
                return;
            }

            creditTicketDiscountViewModel.DiscountByDeductionAmountCommand.Execute(textBox.Text);
            // On an error the whole text is selected, so the next keystroke replaces the bad
            // entry. A valid entry closes any toast left over from an earlier error.
            if (!string.IsNullOrEmpty(creditTicketDiscountViewModel.ErrorInfo))
            {
                Toast.Show(creditTicketDiscountViewModel.ErrorInfo, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
                textBox.SelectAll();
            }
            else
            {
                Toast.Close();
            }
        }

        private void DiscountRateTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox)) { return; }
            if (!textBox.IsFocused) { return; }
            if (!(DataContext is CreditTicketDiscountViewModel creditTicketDiscountViewModel))
            {
                return;
            }
            if (_internalUpdateDiscountRate)
            {
                return;
            }
            // Same flow as the deduction box: the raw text goes to the rate command, and a
            // non-empty ErrorInfo afterwards is shown for three seconds.
            creditTicketDiscountViewModel.DiscountByDiscountRateCommand.Execute(textBox.Text);
            if (!string.IsNullOrEmpty(creditTicketDiscountViewModel.ErrorInfo))
            {
                Toast.Show(creditTicketDiscountViewModel.ErrorInfo, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
                textBox.SelectAll();
            }
            else
            {
                Toast.Close();
            }
        }

        private void ChangePriceTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox)) { return; }
            if (!textBox.IsFocused) { return; }
            if (!(DataContext is CreditTicketDiscountViewModel creditTicketDiscountViewModel))
            {
                return;
            }

            // Same steps again, applied to a changed price.
            creditTicketDiscountViewModel.DiscountByChangePriceCommand.Execute(textBox.Text);
            if (!string.IsNullOrEmpty(creditTicketDiscountViewModel.ErrorInfo))
            {
                Toast.Show(creditTicketDiscountViewModel.ErrorInfo, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
                textBox.SelectAll();
            }
            else
            {
                Toast.Close();
            }
        }

        private void DiscountRateRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as CreditTicketDiscountViewModel;
            if (viewModel == null)
                return;
            // The clicked preset's Tag holds the rate text, so picking a preset goes through the
            // same command as typing that rate.
            viewModel.DiscountByDiscountRateCommand.Execute((e.OriginalSource as ToggleButton).Tag.ToString());
            // Shows the rate the view model now holds, with at most two decimals: 8.5 shows as
            // "8.5", 9 as "9" and 8.567 as "8.57". The box is left empty when no rate is set. The
            // text is then selected so that typing replaces it.
            DiscountRateTbx.Text = !viewModel.InputDiscountRate.HasValue ? "" : viewModel.InputDiscountRate.Value.ToString("0.##");
            DiscountRateTbx.SelectAll();
        }

        private void TabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The IsLoaded guard means tab changes made before the page loads, such as the one in
            // SetPageData, keep the current discount input.
            if (IsLoaded)
                (DataContext as CreditTicketDiscountViewModel)?.ResetInputDicountInfo();
        }
    }
}
