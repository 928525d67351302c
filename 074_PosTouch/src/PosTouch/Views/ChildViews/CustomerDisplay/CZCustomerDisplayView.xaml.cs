/*
 * Shows the carousel items of a CustomerDisplayViewModel: ViewBinding makes the view model the
 * data context and hands its Carousels collection to the Carousels control's ItemsSource.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    using PosTouch.ViewModels.CustomerDisplay;

    public partial class CZCustomerDisplayView : UserControl, IWPFView
    {
        CustomerDisplayViewModel tempViewModel;

        public CZCustomerDisplayView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Null input and other view model types leave the view untouched, and tempViewModel
            // keeps the last accepted view model.
            if (viewModel == null)
            {
                return;
            }
            if (viewModel is CustomerDisplayViewModel)
            {                
                tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;
                this.Carousels.ItemsSource = tempViewModel.Carousels;
            }
        }
    }
}
