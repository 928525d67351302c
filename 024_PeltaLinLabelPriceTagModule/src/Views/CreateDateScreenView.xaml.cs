/*
 * Opens a day-and-time picker when a date box is clicked and writes the picked value back into
 * that box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
	/// <summary>
	/// CreateDateScreenView.xaml 的交互逻辑
	/// </summary>
	public partial class CreateDateScreenView : UserControl
	{
		public CreateDateScreenView()
		{
			InitializeComponent();
		}
		/// <summary>
		/// 选择时间
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SelectDate1Click(object sender, MouseButtonEventArgs e)
		{
            var item = sender as DateTimePickerTextBox;
            DateTime? dateTime;
            // The year range runs from two years before to three years after the current year, so
            // in 2024 it is 2022–2027. All months, hours and minutes are offered, and the picker
            // is owned by the box's window.
            dateTime= SelectDateTimeService.SelectDayTime(item.DateTime, DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null), DateTimeRange.Month.All, null, DateTimeRange.Hour.All, DateTimeRange.Minute.All, Window.GetWindow(item),  "Theme.DateTimePickerWindow.SelectDayTimeStyle1", null);
			// A null result means nothing was chosen, so the box keeps its previous value.
			if (dateTime != null)
			{
                item.DateTime = dateTime;
			}
		}
	}
}
