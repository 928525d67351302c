/*
 * Code-behind for the batch product view. It forwards the select-all checkbox and column-header
 * sorting to the LabelPriceTagBatchViewModel held in DataContext, and both handlers do nothing
 * when DataContext is any other type.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary>
    /// LabelPriceTagBatchView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPriceTagBatchView : UserControl
    {
        public LabelPriceTagBatchView()
        {
            InitializeComponent();
        }

        private void BatchViewCheck_AllCheckClick(object sender, RoutedEventArgs e)
        {
            CheckBox chb = sender as CheckBox;
            if (chb != null && this.DataContext != null && this.DataContext is LabelPriceTagBatchViewModel)
            {
                LabelPriceTagBatchViewModel BatchProductModel = this.DataContext as LabelPriceTagBatchViewModel;

                // An indeterminate checkbox (IsChecked null) is treated as unchecked.
                BatchProductModel.AllCheckCommand(chb.IsChecked ?? false);
            }
        }

        private void BatchProductDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {            
            var vm = DataContext as LabelPriceTagBatchViewModel;    
            if (string.IsNullOrEmpty(e.Column.SortMemberPath) || vm == null)
            {
                return;
            }
            
            // Flips the column's current direction: an unsorted or descending column sorts
            // ascending, and an ascending one sorts descending.
            var direction = (e.Column.SortDirection != ListSortDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
            var isSortd = vm.TrySortAllProductsByColumn(e.Column.SortMemberPath, direction);
            // When the view model declines the sort, the event stays unhandled, so the DataGrid's
            // own sorting runs instead.
            if (!isSortd)
            {
                return;
            }
            e.Handled = true;

            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // Clears every column's arrow so only the clicked column shows a sort direction.
                foreach (var column in dataGrid.Columns)
                {
                    column.SortDirection = null;
                }
            }
            e.Column.SortDirection = direction;

        }
    }
}
