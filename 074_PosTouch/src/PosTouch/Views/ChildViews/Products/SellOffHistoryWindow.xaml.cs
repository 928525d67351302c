/*
 * Code-behind for a sell-off history dialog. It binds to the given view model, gives that view
 * model a back-reference to the window, and turns clicks on a select-all check box into SelectAll
 * calls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.Products;

namespace PosTouch.Views.ChildViews.Products
{
    /// <summary>
    /// SellOffHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellOffHistoryWindow : Window
    {
        private SellOffHistoryViewModel tempViewModel = null;

        public SellOffHistoryWindow(PosTouch.ViewModels.Products.SellOffHistoryViewModel sellOffHistoryViewModel)
            : base()
        {
            this.InitializeComponent();
            sellOffHistoryViewModel.SellOffHistoryWindow = this;
            tempViewModel = sellOffHistoryViewModel;
            this.DataContext = tempViewModel;
        }
        private void cbAll_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null && tempViewModel != null)
            {
                // PreviewMouseUp runs before the check box toggles, so IsChecked still holds the
                // old state. A checked box therefore clears all rows, and an unchecked or
                // indeterminate box selects them.
                if (cb.IsChecked.GetValueOrDefault()) tempViewModel.SelectAll(false);
                if (!cb.IsChecked.GetValueOrDefault()) tempViewModel.SelectAll(true);
            }
        }
    }
}
