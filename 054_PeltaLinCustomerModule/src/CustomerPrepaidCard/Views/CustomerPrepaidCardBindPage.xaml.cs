/*
 * Code-behind for a dialog that binds a prepaid card to a customer and hands its work to a
 * CustomerPrepaidCardBindViewModel set as DataContext. Pressing Enter in the card-number box runs
 * the search, focusing that box sets the scan gun mode, and confirming closes the dialog only when
 * binding succeeds.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Input;
using PeltaLin.UIKit.ScanGun;

namespace PeltaLin.CustomerModule.CustomerPrepaidCard.Views
{
    /// <summary>
    /// CustomerPrepaidCardBindPage.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerPrepaidCardBindPage : WindowEx
    {
        public CustomerPrepaidCardBindPage()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void tbCardNumber_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter triggers the search, and the key is not marked handled, so it still
            // reaches the text box.
            if (e.Key == Key.Return &&
                this.DataContext is CustomerPrepaidCardBindViewModel)
            {
                (this.DataContext as CustomerPrepaidCardBindViewModel).SearchCommand.Execute(null);
            }
        }

        private void tbCardNumber_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is CustomerPrepaidCardBindViewModel)
            {
                // When IsInput is false, scanner input is tied to this box having keyboard focus;
                // otherwise the mode is Auto.
                if (!(DataContext as CustomerPrepaidCardBindViewModel).IsInput)
                {
                    ScanGunManager.SetInputMode(tbCardNumber, ScanGunInputMode.KeyboardFocusOnly);
                }
                else
                {
                    ScanGunManager.SetInputMode(tbCardNumber, ScanGunInputMode.Auto);
                }
            }
            base.OnGotKeyboardFocus(e);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // If ConfirmBind returns false, the dialog stays open so the user can correct the
            // input.
            if (DataContext is CustomerPrepaidCardBindViewModel &&
               (DataContext as CustomerPrepaidCardBindViewModel).ConfirmBind())
            {
                this.DialogResult = true;
                Close();
            }
        }
    }
}
