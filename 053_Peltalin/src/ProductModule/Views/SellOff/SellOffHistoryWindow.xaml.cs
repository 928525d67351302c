/*
 * Shows the sell-off history list bound to its view model. It supports select-all through the
 * header checkbox, marks a row selected when its quantity box gets a key press, and toggles the
 * on-screen keyboard for the search box.
 */
using PeltaLin.ProductModule.ViewModels.SellOff;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views.SellOff
{
    /// <summary>
    /// SellOffHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellOffHistoryWindow : WindowEx
    {
        private SellOffHistoryViewModel tempViewModel;
        public SellOffHistoryWindow(SellOffHistoryViewModel sellOffHistoryViewModel)
        {
            InitializeComponent();

            sellOffHistoryViewModel.SellOffHistoryWindow = this;
            // The view model is kept here so the checkbox handler can call SelectAll without
            // casting DataContext.
            tempViewModel = sellOffHistoryViewModel;
            base.DataContext = tempViewModel;
        }

        private void cbAll_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is CheckBox chkWait && tempViewModel != null)
            {
                // PreviewMouseUp runs before the click toggles the box, so IsChecked still holds
                // the old state: an unchecked box gives SelectAll(true), and a checked one gives
                // SelectAll(false).
                tempViewModel.SelectAll(chkWait.IsChecked != true);//全选或清空
            }
        }

        private void txtUpdateQuantity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The row view model comes from the box's DataContext, so a key press marks only the
            // row being edited.
            if (textBox != null && textBox.DataContext is SellOffHistoryItemViewModel selloffHistoryItem)
            {
                selloffHistoryItem.IsSelect = true;
            }
        }

        //打开与关闭软键盘
        private void OpenKeyboard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (OpenKeyboard.IsChecked == true)
            {
                ScreenKeyboard.Show(txtSearch);
            }
            else
            {
                ScreenKeyboard.Close();
            }
        }
    }
}
