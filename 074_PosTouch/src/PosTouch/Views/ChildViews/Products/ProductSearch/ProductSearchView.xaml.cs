/*
 * Lets the operator search products: ViewBinding makes a ProductSearchViewModel the DataContext,
 * and pressing Return in the search box runs its Search.
 */
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.Products.ProductSearch;

namespace PosTouch.Views.ChildViews.Products.ProductSearch
{
    /// <summary>
    /// ProductSearchView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSearchView : UserControl, IWPFView
    {
        /// <summary>
        /// Null until ViewBinding receives a ProductSearchViewModel, so Return pressed before that
        /// does nothing.
        /// </summary>
        private ProductSearchViewModel tempViewModel = null;
        public ProductSearchView()
        {
            InitializeComponent();
        }
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is ProductSearchViewModel)
            {
                tempViewModel = viewModel as ProductSearchViewModel;
                this.DataContext = tempViewModel;
            }
        }

        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; other keys pass through untouched.
            if (e.Key == Key.Return)
            {
                tempViewModel?.Search();
            }
        }
    }
}
