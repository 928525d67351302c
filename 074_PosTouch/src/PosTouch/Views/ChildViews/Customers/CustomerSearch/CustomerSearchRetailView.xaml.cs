/*
 * Code-behind for a customer search view. ViewBinding accepts a CustomerSearchViewModel, stores it
 * in a field and makes it the DataContext. Pressing Enter in the search box calls Search(true) on
 * that stored model. On load, the caret moves to the end of the search text.
 */
using PosTouch.ViewModels.Customers.CustomerSearch;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Customers.CustomerSearch
{
    /// <summary>
    /// CustomerSearchRetailView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSearchRetailView : UserControl, IWPFView
    {
        public CustomerSearchRetailView()
        {
            InitializeComponent();
            this.Loaded += CustomerSearchView_Loaded;
        }
        void CustomerSearchView_Loaded(object sender, RoutedEventArgs e)
        {
            // A zero-length selection at the text length puts the caret after any prefilled text
            // instead of selecting that text.
            txtSearch.Select(txtSearch.Text.Length, 0);
        }

        #region IWPFView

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

        #region "绑定"
        CustomerSearchViewModel tempViewModel;
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            // A model of any other type is ignored, so the earlier DataContext and stored model
            // stay as they were.
            if (viewModel is CustomerSearchViewModel)
            {
                tempViewModel = viewModel as CustomerSearchViewModel;
                this.DataContext = tempViewModel;
            }
        }
        #endregion

        #endregion

        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The null-conditional call means Enter does nothing until a matching model has
                // been bound.
                tempViewModel?.Search(true);
            }
        }
    }
}
