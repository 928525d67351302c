/*
 * Opens a day picker for a clicked date box and, once a date is picked, reruns the list's search
 * so the results reflect the new date.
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
	/// ScreenPlanListView.xaml 的交互逻辑
	/// </summary>
	public partial class ScreenPlanListView : UserControl
	{
		public ScreenPlanListView()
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
			// Offers years from the current year minus two through plus three, and dates only,
			// with no time.
			dateTime = SelectDateTimeService.SelectDay(item.DateTime, DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null), DateTimeRange.Month.All, null, Window.GetWindow(item), "Theme.DateTimePickerWindow.SelectDayStyle1", null);
			if (dateTime != null)
			{
				item.DateTime = dateTime;

				// The date is written to the box before the search runs, so the search sees the
				// new value through the box's binding.
				ScreenPlanListViewModel viewModel = this.DataContext as ScreenPlanListViewModel;
				if (viewModel == null)
				{
					// If the DataContext is not this view model, the date still changes but no
					// search is run.
					return;
				}
                viewModel.SearchCommand.Execute(null);
			}
		}
	}
}
