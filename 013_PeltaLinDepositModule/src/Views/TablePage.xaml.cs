/*
 * Table picker page bound to a TableSelectViewModel. Loading refreshes the sub-table list for the
 * current table, and the confirm button applies the chosen sub-table before closing the window.
 */
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.DepositModule.Views
{
    /// <summary>
    /// TablePage.xaml 的交互逻辑
    /// </summary>
    public partial class TablePage : WindowPage
    {
        public TablePage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            if (DataContext is TableSelectViewModel)
            {
                var vm = DataContext as TableSelectViewModel;
                vm.RefreshTableSub(vm.CurrentTable);
            }
            base.OnLoaded();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is TableSelectViewModel)
            {
                var vm = DataContext as TableSelectViewModel;
                vm.RefreshTable(vm.CurrentTableSub);
            }
            // The window closes even when the DataContext is not a TableSelectViewModel.
            CloseWindow();
        }
    }
}
