using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Stock
{
    /// <summary>
    /// The WPF content of StockSearchPage: the keyword box and the products found with their stock.
    /// </summary>
    public partial class StockSearchView : UserControl, IWPFView
    {
        public StockSearchView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
