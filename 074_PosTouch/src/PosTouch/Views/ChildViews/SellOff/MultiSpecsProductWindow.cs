/*
 * Binds a window to the given SellOffItemDetailViewModel and registers itself on it as
 * SellOffItemDetailWindow, the same hook-up DefaultProductWindow makes, but without setting focus.
 */
namespace PosTouch.Views.ChildViews.SellOff
{
	/// <summary>
	/// MultiSpecsProductWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MultiSpecsProductWindow : PeltaLin.UIKit.Controls.WindowEx
	{
		public MultiSpecsProductWindow(PosTouch.ViewModels.Products.SellOffItemDetailViewModel sellOffItemDetailViewModel)
		{
			InitializeComponent();
			sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
			DataContext = sellOffItemDetailViewModel;
		}
	}
}
