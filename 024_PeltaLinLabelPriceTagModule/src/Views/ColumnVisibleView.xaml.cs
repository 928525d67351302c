/*
 * Lets the user choose which of thirteen list columns are shown, stored in system settings as a
 * thirteen-character string of '1' (shown) and '0' (hidden). On load it reads the saved string and
 * sets one checkbox per character in a fixed order. On close it rebuilds the string in that same
 * order, saves it, then runs the view model's close command. The read order and the write order
 * must stay aligned, or a saved flag will land on the wrong column.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
	/// <summary>
	/// ColumnVisibleView.xaml 的交互逻辑
	/// </summary>
	public partial class ColumnVisibleView : UserControl
	{
		public ColumnVisibleView()
		{
			InitializeComponent();
			this.Loaded += ColumnVisibleView_Loaded;
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColumnVisibleView_Loaded(object sender, RoutedEventArgs e)
        {
            var config = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The fallback is the page view model's current string or, failing that,
            // "1".PadRight(13, '1'), which is thirteen '1's, so every column shows.
            string defDisplay = (this.DataContext as ColumnVisibleViewModel)?.PageViewModel?.GetHeaderColumnVisible() ?? "1".PadRight(13, '1');
            string str = config.GetValue(SystemSettingKey.LabelPriceTagModuleHeaderColumnVisible, defDisplay);
			// Length > 12 requires at least the thirteen flags read below. A shorter or empty
			// value leaves the checkboxes at their XAML defaults, and characters past the
			// thirteenth are ignored.
			if (!string.IsNullOrEmpty(str) && str.Length > 12)
			{
				int index = 0;
				this.ColShowProductName.IsChecked = str[index++] == '1';
				this.ColShowColor.IsChecked = str[index++] == '1';
				this.ColShowSize.IsChecked = str[index++] == '1';
				this.ColShowBarcode.IsChecked = str[index++] == '1';
				this.ColShowCategoryName.IsChecked = str[index++] == '1';
				this.ColShowSpec.IsChecked = str[index++] == '1';
				this.ColShowUnit.IsChecked = str[index++] == '1';
				this.ColShowCataNum.IsChecked = str[index++] == '1';
                this.ColShowSellPrice.IsChecked = str[index++] == '1';
                this.ColShowPromotionName.IsChecked = str[index++] == '1';
                this.ColShowPromotionPrice.IsChecked = str[index++] == '1';
                this.ColShowPromotionDate.IsChecked = str[index++] == '1';
                this.ColShowPrintNumber.IsChecked = str[index++] == '1';
			}
		}
		/// <summary>
		/// Reads one flag without throwing: it returns false for a null or empty setting or an
		/// index past the end. For example, ("101", 2) is true, while ("101", 5) is false.
		/// </summary>
		private bool CheckColumnVisiable(string setting, int index, char equalsValue = '1')
		{
			if (string.IsNullOrEmpty(setting))
			{
				return false;
			}
			if (setting.Length <= index)
			{
				return false;
			}
			return setting[index] == equalsValue;
		}
		private void Btn_Close(object sender, RoutedEventArgs e)
		{
			// Writes in exactly the order the load reads. Because of `== true`, an unchecked box
			// and a null (indeterminate) box both become '0'.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(this.ColShowProductName.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowColor.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowSize.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowBarcode.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowCategoryName.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowSpec.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowUnit.IsChecked == true ? "1" : "0");
			stringBuilder.Append(this.ColShowCataNum.IsChecked == true ? "1" : "0");
            stringBuilder.Append(this.ColShowSellPrice.IsChecked == true ? "1" : "0");
            stringBuilder.Append(this.ColShowPromotionName.IsChecked == true ? "1" : "0");
            stringBuilder.Append(this.ColShowPromotionPrice.IsChecked == true ? "1" : "0");
            stringBuilder.Append(this.ColShowPromotionDate.IsChecked == true ? "1" : "0");
            stringBuilder.Append(this.ColShowPrintNumber.IsChecked == true ? "1" : "0");

            // Saving happens before the close, so the choice is stored even when the DataContext
            // is not the expected view model.
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.LabelPriceTagModuleHeaderColumnVisible, stringBuilder.ToString(), "");
			ColumnVisibleViewModel columnVisibleViewModel = this.DataContext as ColumnVisibleViewModel;
			// Without that view model the setting is still saved, but the view stays open.
			if (columnVisibleViewModel == null)
			{
				return;
			}
			columnVisibleViewModel.CloseCommand.Execute(null);
		}
	}
}
