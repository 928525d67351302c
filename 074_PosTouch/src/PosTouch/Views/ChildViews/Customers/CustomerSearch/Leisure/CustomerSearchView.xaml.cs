/*
 * Code-behind for the customer search control. The hosting page hands it a view model through
 * ViewBinding, which keeps a typed reference and makes it the DataContext so the XAML bindings
 * resolve against it.
 */
using PosTouch.ViewModels.Customers.CustomerSearch;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerSearch.Leisure
{
    /// <summary>
    /// CustomerSearchView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSearchView : UserControl, IWPFView
    {

        private CustomerSearchViewModel tempViewModel;

        public CustomerSearchView()
        {
            InitializeComponent();
        }
        #region IWPFView Members

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }



        public void ViewBinding(object viewModel)
        {
            // Null, or any type other than CustomerSearchViewModel, is ignored and leaves the
            // previous DataContext in place.
            if (viewModel == null)
            { return; }

            if (viewModel is CustomerSearchViewModel)
            {
                tempViewModel = viewModel as CustomerSearchViewModel;
                this.DataContext = tempViewModel;
            }
        }

        #endregion
    }
}
