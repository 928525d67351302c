/*
 * Hands the page's view model to the XAML content as its data context, so the bindings declared in
 * the markup read from it.
 */
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.HandOverReportPage
{
    /// <summary>
    /// The WPF content of SaleProductPage.
    /// </summary>
    public partial class SaleProductView : UserControl, IWPFView
    {
        public SaleProductView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the earlier data context in place.
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
