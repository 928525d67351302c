/*
 * Collects an order date and a remark for the AdditionalOrderConditionViewModel, which is both the
 * data context and the object read when the user confirms. Confirm closes with a true DialogResult
 * only after the date and remark pass validation; cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.AdditionalOrder
{
	/// <summary>
	/// AdditionalOrderConditionWindow.xaml 的交互逻辑
	/// </summary>
	public partial class AdditionalOrderConditionWindow : PeltaLin.UIKit.Controls.WindowEx
	{
		private PosTouch.ViewModels.AdditionalOrderConditionViewModel additionalOrderConditionViewModel;

		public AdditionalOrderConditionWindow(PosTouch.ViewModels.AdditionalOrderConditionViewModel viewModel)
		{
			InitializeComponent();
			txtRemark.Hint = "在此填写补单备注，如果超过3天系统" + Environment.NewLine + "要求必须填写该备注";
			DataContext = viewModel;
			additionalOrderConditionViewModel = viewModel;
		}

		private void SelectDate1Click(object sender, MouseButtonEventArgs e)
		{
			DateTimePickerTextBox val = sender as DateTimePickerTextBox;
			// Days earlier than six days before today, or later than today, are disabled, so seven
			// days including today can be picked. The picker is owned by this window, and a result
			// without a value leaves the box unchanged.
			DateTime? val2 = SelectDateTimeService.SelectDay(val.DateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(1, null), DateTimeRange.Month.All, (DateTime dt) => dt.Date < DateTime.Now.Date.AddDays(-6.0) || dt.Date > DateTime.Now.Date, Window.GetWindow(val), (object)"Theme.DateTimePickerWindow.SelectDayStyle1", null);
			if (val2.HasValue)
			{
				val.DateTime = val2;
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = new bool?(false);
			Close();
		}

		private void btnConfirm_Click(object sender, RoutedEventArgs e)
		{
			IMessageController instance = InstanceFactory.Current.GetInstance<IMessageController>((string)null, false, (IMessageController)null);
			DateTime? additionalOrderDate = additionalOrderConditionViewModel.AdditionalOrderDate;
			if (!additionalOrderDate.HasValue)
			{
				instance.Alert("请选择补单时间".Localize(), (string)null, (string)null, (string)null);
				return;
			}
			DateTime value = additionalOrderDate.Value.Date;
			// Whole dates are compared. A date exactly three days before today gives 3.0, so a
			// remark becomes required; a date two days before does not need one.
			if ((DateTime.Now.Date - value).TotalDays >= 3.0 && string.IsNullOrEmpty(additionalOrderConditionViewModel.Remark))
			{
				instance.Alert("请填写备注信息".Localize(), (string)null, (string)null, (string)null);
				return;
			}
			DialogResult = new bool?(true);
			Close();
		}
	}
}
