/*
 * Runs a keyword product-search page. Pressing Return in the keyword box copies non-empty text
 * into the SearchProductSelector's Keyword. Any edit stops the image loader's refresher. Each item
 * image asks one shared ProductImageLoader for its picture as it loads, and clicking a product
 * button reports the selection and closes the page.
 */
using PeltaLin.ProductModule.Views.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// SearchProductSelectorPage.xaml 的交互逻辑
    /// </summary>
    public partial class SearchProductSelectorPage
    {
        /// <summary>
        /// One loader serves every item image, so stopping its refresher on a text change affects
        /// all images already requested.
        /// </summary>
        private ProductImageLoader imageLoader;

        public SearchProductSelectorPage()
        {
            InitializeComponent();
            imageLoader = new ProductImageLoader();
        }

        private void txtKeyword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // An empty box on Return is ignored, so Keyword keeps its previous value.
                if (string.IsNullOrEmpty(txtKeyword.Text)) return;
                
                SearchProductSelector viewModel = base.DataContext as SearchProductSelector;
                viewModel.Keyword = txtKeyword.Text;
            }
        }

        private void txtKeyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            imageLoader.StopImageRefresher();
        }

        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            var img = sender as Image;
            var productVM = img.DataContext as NodeViewModel;
            // Images whose DataContext is not a NodeViewModel are left without a picture.
            if (productVM != null)
            {
                imageLoader.CheckProductImagePath(img, productVM.ProductType, productVM.ProductImagePath);
            }
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            var tbt = sender as Button;
            var productVM = tbt?.DataContext as NodeViewModel;
            if (productVM != null)
                productVM.OnProductSelected(null);
            // The page closes even when the clicked button carried no NodeViewModel.
            this.CloseWindow();
        }
    }
}
