/*
 * The WPF version of the result list. ViewBinding makes a CustomerDetectViewModel the DataContext
 * so the XAML bindings read from it. Any other argument leaves the previous DataContext in place.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers
{
    public partial class CustomerSearchResultViewForWPF : UserControl, IWPFView
    {
        private CustomerDetectViewModel tempViewModel = new CustomerDetectViewModel();
        public CustomerSearchResultViewForWPF()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is CustomerDetectViewModel)
            {
                tempViewModel = viewModel as CustomerDetectViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
