/*
 * Code-behind for a discount list that takes a CustomerDiscountViewModel as its data context and
 * asks it for the next page of results when the grid is scrolled to the bottom. ViewBinding must
 * run first, or scrolling does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Customers.CustomerLevel;

namespace PosTouch.Views.ChildViews.Customers.CustomerLevel
{
    /// <summary>
    /// CustomerDiscountView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerDiscountView : UserControl, IWPFView
    {

        /// <summary>
        /// Set by ViewBinding so the scroll handler can reach the view model without casting
        /// DataContext. It stays null if another type is passed.
        /// </summary>
        private CustomerDiscountViewModel _customerDiscountViewModel;

        public CustomerDiscountView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is CustomerDiscountViewModel)
            {
                this.DataContext = viewModel;
                _customerDiscountViewModel = viewModel as CustomerDiscountViewModel;
            }
        }

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            // An offset of 0 is excluded so a grid whose rows all fit, with ScrollableHeight 0,
            // does not load more. With ScrollableHeight 400 and offset 400, SearchNext runs.
            if (e.VerticalOffset != 0 && e.VerticalOffset == scrollViewer.ScrollableHeight)
            {
                if (_customerDiscountViewModel != null) _customerDiscountViewModel.SearchNext();
            }
        }
    }

}
