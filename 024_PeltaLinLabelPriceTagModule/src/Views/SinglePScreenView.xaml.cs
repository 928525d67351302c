/*
 * Focuses the search box when the view loads and asks a product image loader to fill each product
 * image as it appears.
 */
using PeltaLin.LabelPriceTagModule.Views.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
	/// <summary>
	/// SinglePScreenView.xaml 的交互逻辑
	/// </summary>
    public partial class SinglePScreenView : UserControl
    {
		/// <summary>
		/// One loader is created per view and shared by every image in it.
		/// </summary>
		private ProductImageLoader imageLoader;
		public SinglePScreenView()
		{
			InitializeComponent();
			imageLoader = new ProductImageLoader();
		}
		/// <summary>
		/// Selecting all the text means the next typing replaces the previous query instead of
		/// appending to it.
		/// </summary>
		private void SinglePScreenView_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.txtSearchBox != null)
			{
				this.txtSearchBox.Focus();
				this.txtSearchBox.SelectAll();
			}
		}
		/// <summary>
		/// 加载商品图片
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Image_Loaded(object sender, RoutedEventArgs e)
		{
			Image img = sender as Image;
			SinglePItemViewModel singlePItemViewModel = img.DataContext as SinglePItemViewModel;
			if (singlePItemViewModel != null)
			{
				// The product path is passed as is, and a missing CurrProduct gives a null path.
				imageLoader.CheckProductImagePath(img, ProductType.Product, singlePItemViewModel.CurrProduct?.path);
			}
		}
	}
}
