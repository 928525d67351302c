/*
 * Opens the product list editor on the shared ProductListViewModel.Current instance. That instance
 * receives this window and a freshly loaded category-product selector view model, which also
 * becomes the data context of productCenter. Pressing Escape anywhere in the window runs the
 * shared close command.
 */
using System.Windows;
using System.Windows.Input;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Products.ProductEditor.ProductList
{
	/// <summary>
	/// ProductListWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ProductListWindow : PeltaLin.UIKit.Controls.WindowEx
	{
		public ProductListWindow()
		{
			InitializeComponent();
			ProductListViewModel.Current.ProductListWindow = this;
			DataContext = ProductListViewModel.Current;
			WindowState = (GlobalProperty.IsWinMax ? WindowState.Maximized : WindowState.Normal);
			// The selector is set up with every add entry off and EnableHideFromClient on. Load
			// runs before the selector is handed to the shared view model and to productCenter.
			CategoryProductSelectorViewModel val = new CategoryProductSelectorViewModel
			{
				EnableAddNoneBarcodeProduct = false,
				DisableShowPassProductNode = true,
				DisableShowPromotionComboNode = true,
				EnableShowAddProductEntry = false,
				EnableShowAddCategoryEntry = false,
				IsMergeSpecProduct = false,
				EnableHideFromClient = true,
				ProductInput = new ProductEditListInput()
			};
			val.Load();
			ProductListViewModel.Current.SelectorViewModel = val;
			productCenter.DataContext = val;
		}

		private void WindowEx_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				((ICommand)ProductListViewModel.Current.CloseCommand).Execute(null);
				e.Handled = true;
			}
		}
	}
}
