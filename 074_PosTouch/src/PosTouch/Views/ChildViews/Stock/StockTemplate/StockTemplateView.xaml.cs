/*
 * Connects the stock template view to its view model. A matching view model is stored in a public
 * property and made the DataContext.
 */
using PosTouch.ViewModels.Stock.StockTemplate;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Stock.StockTemplate
{
    /// <summary>
    /// 库存模板View
    /// </summary>
    public partial class StockTemplateView : UserControl, IWPFView
    {
        public StockTemplateView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public StockTemplateViewModel tempViewModel { get; set; }

        /// <summary>
        /// viewModel绑定方法
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            // Calls with null or another type return early, so both the property and the
            // DataContext keep their previous values.
            if (viewModel == null) return;

            if(viewModel is StockTemplateViewModel)
            {
                tempViewModel = viewModel as StockTemplateViewModel;

                this.DataContext = tempViewModel;
            }
        }
    }
}
