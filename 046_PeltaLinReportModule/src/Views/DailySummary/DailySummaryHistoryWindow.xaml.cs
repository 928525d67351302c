/*
 * Code-behind for a window that pages through daily summary history held in a view model. It loads
 * the first page once the window is loaded and again on each search. Whenever the view model
 * raises PayMethodColumnsChanged, it shows one grid column per payment method after the columns
 * declared in XAML. Those columns are reused by position, and any surplus ones are collapsed. On
 * close it unsubscribes and disposes the view model, so that view model cannot be reused.
 */
using PeltaLin.ReportModule.ViewModels.DailySummary;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ReportModule.Views.DailySummary
{
    /// <summary>
    /// DailySummaryHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DailySummaryHistoryWindow : WindowEx
    {
        private readonly DailySummaryHistoryViewModel viewModel;
        /// <summary>
        /// Number of columns declared in XAML; dynamic payment-method column N always sits at index
        /// fixedColumnCount + N.
        /// </summary>
        private readonly int fixedColumnCount;

        public DailySummaryHistoryWindow(DailySummaryHistoryViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            this.ShowInTaskbar = true;
            // Read right after InitializeComponent, before any dynamic column exists; reading it
            // later would count dynamic columns as fixed and shift every offset.
            fixedColumnCount = this.DailySummaryDataGrid.Columns.Count;
            this.viewModel.PayMethodColumnsChanged += this.RefreshPayMethodColumns;
            this.Loaded += this.DailySummaryHistoryWindow_Loaded;
            this.Closed += this.DailySummaryHistoryWindow_Closed;
        }

        private void DailySummaryHistoryWindow_Closed(object sender, EventArgs e)
        {
            viewModel.PayMethodColumnsChanged -= this.RefreshPayMethodColumns;
            viewModel.Dispose();
        }

        private void DailySummaryHistoryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Detached so the initial load runs only once, even if WPF raises Loaded again.
            this.Loaded -= this.DailySummaryHistoryWindow_Loaded;
            this.WindowState = WindowState.Normal;
            viewModel.Load(resetPage: true);
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Load(resetPage: true);
        }

        private void PrintSummaryButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PrintSelectedSummary();
        }

        private void JumpPageButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.JumpToInputPage();
        }

        private void JumpPageTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers a jump; marking the event handled stops further key processing.
            if (e.Key != Key.Return)
            {
                return;
            }

            viewModel.JumpToInputPage();
            e.Handled = true;
        }

        private void RefreshPayMethodColumns()
        {
            // Columns are never removed, only hidden. For example, with 5 fixed columns and 3
            // earlier dynamic ones (indices 5 to 7), a new set of 2 updates indices 5 and 6 and
            // collapses index 7.
            int dynamicColumnIndex = 0;

            AdjustFixedPayMethodColumnWidth(viewModel.PayMethodColumns.Count);

            foreach (var payMethodColumn in viewModel.PayMethodColumns)
            {
                var column = GetOrCreatePayMethodColumn(dynamicColumnIndex);
                column.Visibility = Visibility.Visible;
                column.Header = payMethodColumn.PayMethodName;
                // Each row must expose DynamicPayMethodAmounts indexed by the payment method's
                // Key, or the cell stays empty.
                column.Binding = new System.Windows.Data.Binding("DynamicPayMethodAmounts[" + payMethodColumn.Key + "]");
                column.Width = new DataGridLength(CalculatePayMethodColumnWidth(payMethodColumn.PayMethodName));
                column.MinWidth = 128d;
                DataGridColumnOptions.SetHorizontalCellContentAlignment(column, HorizontalAlignment.Right);
                DataGridColumnOptions.SetHorizontalHeaderContentAlignment(column, HorizontalAlignment.Right);
                dynamicColumnIndex++;
            }

            for (int columnIndex = fixedColumnCount + dynamicColumnIndex; columnIndex < this.DailySummaryDataGrid.Columns.Count; columnIndex++)
            {
                this.DailySummaryDataGrid.Columns[columnIndex].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// With any dynamic columns present, the total column is pinned at 128 so they get room;
        /// with none, it takes the remaining width as a star column.
        /// </summary>
        private void AdjustFixedPayMethodColumnWidth(int dynamicColumnCount)
        {
            if (dynamicColumnCount > 0)
            {
                TotalAmountCardColumn.Width = new DataGridLength(128);
                return;
            }

            TotalAmountCardColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        private DataGridTextColumn GetOrCreatePayMethodColumn(int dynamicColumnIndex)
        {
            // If a column already occupies this position it is reused; otherwise collapsed
            // placeholders are added until the new column lands exactly at columnIndex.
            int columnIndex = fixedColumnCount + dynamicColumnIndex;
            if (columnIndex < this.DailySummaryDataGrid.Columns.Count)
            {
                return this.DailySummaryDataGrid.Columns[columnIndex] as DataGridTextColumn;
            }

            var column = new DataGridTextColumn();
            while (this.DailySummaryDataGrid.Columns.Count < columnIndex)
            {
                this.DailySummaryDataGrid.Columns.Add(new DataGridTextColumn { Visibility = Visibility.Collapsed });
            }

            if (this.DailySummaryDataGrid.Columns.Count == columnIndex)
            {
                this.DailySummaryDataGrid.Columns.Add(column);
            }

            return column;
        }

        private double CalculatePayMethodColumnWidth(string payMethodName)
        {
            // Width is 120 plus 3 per character, clamped to 128–160. A null or empty name counts
            // as 4 characters, giving 132. A 2-character name gives 126, which is raised to 128;
            // 20 characters give 180, which is lowered to 160.
            int textLength = string.IsNullOrEmpty(payMethodName) ? 4 : payMethodName.Length;
            int calculatedWidth = 120 + textLength * 3;
            if (calculatedWidth < 128)
            {
                return 128;
            }

            if (calculatedWidth > 160)
            {
                return 160;
            }

            return calculatedWidth;
        }

        private void BeginDateTimeTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectDateTime(sender as DateTimePickerTextBox);
        }

        private void EndDateTimeTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectDateTime(sender as DateTimePickerTextBox);
        }

        private void SelectDateTime(DateTimePickerTextBox target)
        {
            // A sender that is not a DateTimePickerTextBox arrives here as null and is ignored.
            if (target == null)
            {
                return;
            }

            var selectedDateTime = SelectDateTimeService.SelectDayTime(
                target.DateTime,
                DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                DateTimeRange.Month.All,
                null,
                DateTimeRange.Hour.All,
                DateTimeRange.Minute.All,
                this,
                "Theme.DateTimePickerWindow.SelectDayTimeStyle1");

            // A cancelled picker returns no value, which leaves the current date untouched.
            if (selectedDateTime.HasValue)
            {
                target.DateTime = selectedDateTime.Value;
            }
        }

        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, which runs the unsubscribe and dispose step.
            base.Close();
        }
    }
}
