/*
 * Binds a window to the given SellOffItemDetailViewModel and registers itself on that view model
 * as SellOffItemDetailWindow; once the window has loaded, the quantity box gets keyboard focus.
 */
using System.Windows;

namespace PosTouch.Views.ChildViews.SellOff
{
	/// <summary>
	/// DefaultProductWindow.xaml 的交互逻辑
	/// </summary>
	public partial class DefaultProductWindow : PeltaLin.UIKit.Controls.WindowEx
	{
		public DefaultProductWindow(PosTouch.ViewModels.Products.SellOffItemDetailViewModel sellOffItemDetailViewModel)
		{
			InitializeComponent();
			sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
			DataContext = sellOffItemDetailViewModel;
			Loaded += new RoutedEventHandler(DefaultProductWindow_Loaded);
		}

		private void DefaultProductWindow_Loaded(object sender, RoutedEventArgs e)
		{
			txtUpdateQuantity.Focus();
		}
	}
}
