/*
 * Code-behind for a refund page for a pay-upgrade log item. The amount box accepts only digits and
 * dots. A combo box either locks the amount to the full upgrade payment or lets the user type it.
 * The confirm button asks the view model to refund that amount and closes with OK on success.
 */
using PeltaLin.UIKit.Controls;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// CustomerRechargeRefundPage.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerRechargeRefundPage : WindowPage
    {
        public CustomerRechargeRefundPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selecting all the text lets the first keystroke replace the prefilled amount.
        /// </summary>
        protected override void OnLoaded()
        {
            tbAmount.SelectAll();
            base.OnLoaded();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// The check is per character: input containing anything other than 0-9 or '.' is rejected,
        /// and the overall number format is not checked. The condition already stores the match
        /// result in Handled, so the later assignments repeat that value.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9.]");

            if (e.Handled = re.IsMatch(e.Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// DialogResult is set to OK only when Refund returns true. Otherwise the page stays open.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is CustomerPayUpgradeLogItemViewModel)
            {
                CustomerPayUpgradeLogItemViewModel viewModel = this.DataContext as CustomerPayUpgradeLogItemViewModel;
                if (viewModel.Refund(viewModel.RefundAmount))
                {
                    this.DialogResult = UIKit.Controls.MessageBoxResult.OK;
                    CloseWindow();
                }
            }
        }

        /// <summary>
        /// Index 0 makes the box read-only and copies upgradePayAmount into RefundAmount. Any other
        /// index unlocks the box and leaves the current amount as it is.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext is CustomerPayUpgradeLogItemViewModel)
            {
                CustomerPayUpgradeLogItemViewModel viewModel = this.DataContext as CustomerPayUpgradeLogItemViewModel;
                if (viewModel.SelectedIndex == 0)
                {
                    tbAmount.IsReadOnly = true;
                    viewModel.RefundAmount = viewModel.LogDetail.upgradePayAmount;
                }
                else
                {
                    tbAmount.IsReadOnly = false;
                }
            }
        }
    }
}
