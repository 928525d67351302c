using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.LabelPriceTagModule;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// StockFlowScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class StockFlowScreenView : UserControl
    {
        public StockFlowScreenView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Opens the touch date picker, limited to two years before and three years after the
        /// current year; for example, in 2024 that is 2022 to 2027.
        /// </summary>
        void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var dateEdit = sender as DateTimePickerTextBox;
            var date = SelectDateTimeService.SelectDay(dateEdit.DateTime, DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null), DateTimeRange.Month.All, null, Window.GetWindow(dateEdit), "Theme.DateTimePickerWindow.SelectDayStyle1");
            // A null result means the picker was cancelled, so the date shown stays as it was.
            if (date != null)
            {
                dateEdit.DateTime = date;
            }
        }
    }
}
