/*
 * Opens a day-only picker when a date box is clicked and copies the chosen date into the box.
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
	/// PriceScheduleScreenView.xaml 的交互逻辑
	/// </summary>
	public partial class PriceScheduleScreenView : UserControl
	{
		public PriceScheduleScreenView()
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
			// Unlike the day-and-time picker, no hour or minute is asked for. Years span the
			// current year minus two through plus three.
			dateTime = SelectDateTimeService.SelectDay(item.DateTime, DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null), DateTimeRange.Month.All, null, Window.GetWindow(item), "Theme.DateTimePickerWindow.SelectDayStyle1", null);
			// A null result leaves the box's existing date untouched.
			if (dateTime != null)
			{
                item.DateTime = dateTime;
			}
		}
	}
}
