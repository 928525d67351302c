/*
 * Code-behind for the stock flow records screen. Clicking a date box opens a day picker limited to
 * the years from two before to three after the current year. The chosen date is written to the box
 * and the view model's search runs again; cancelling leaves both the box and the results
 * unchanged.
 */
using System;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary> 出入库记录 </summary>
    public partial class StockFlowScreenView
    {
        public StockFlowScreenView()
        {
            InitializeComponent();
        }
        private void SelectDate1Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var datePickerTextBox = sender as DateTimePickerTextBox;
            DateTime? dt = SelectDateTimeService.SelectDay(datePickerTextBox.DateTime
                , DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null)
                , DateTimeRange.Month.All
                , null
                , System.Windows.Window.GetWindow(datePickerTextBox)
                , "Theme.DateTimePickerWindow.SelectDayStyle1"
                );
            if (dt != null)
            {
                var dc = this.DataContext as ScreenStockFlowViewModel;
                // The date is written before the view model check, so the box updates even when
                // DataContext is not a ScreenStockFlowViewModel.
                datePickerTextBox.DateTime = dt;
                if (dc == null)
                    return;
                dc.SearchCommand.Execute(null);
            }
        }
    }
}
