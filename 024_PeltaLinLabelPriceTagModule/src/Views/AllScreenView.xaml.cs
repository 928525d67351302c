using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.LabelPriceTagModule.Views
{
	/// <summary>
	/// AllScreenView.xaml 的交互逻辑
	/// </summary>
	public partial class AllScreenView : UserControl
	{
		public AllScreenView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 窗口关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Close_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Closing is delegated to the view model; nothing happens when the DataContext is of
			// another type.
			var viewModel = this.DataContext as AllScreenViewModel;
			viewModel?.CloseClick();
		}

		/// <summary>
		/// 重置筛选条件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ResetAllScreen(object sender, RoutedEventArgs e)
        {
			// Resetting the filters is handled by the view model; without an AllScreenViewModel
			// nothing happens.
			var viewModel = this.DataContext as AllScreenViewModel;
			viewModel?.ResetAllScreen();
        }
        
		/// <summary>
		/// 确认筛选条件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ConfirmAllScreen(object sender, RoutedEventArgs e)
        {
			// Confirming the filters is handled by the view model; without an AllScreenViewModel
			// nothing happens.
			var viewModel = this.DataContext as AllScreenViewModel;
			viewModel?.ConfirmAllScreen();

		}
	}
}
