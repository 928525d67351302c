/*
 * Code-behind for the member search panel: the button and the Enter key pass the typed keyword to
 * CustomerDetectViewModel.Search, and choosing a result shows that member's detail. The view model
 * also gets a callback that focuses the keyword box.
 */
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect
{
    /// <summary>
    /// The member search panel beside a board (CustomerDetectViewModel): a keyword searches the members, a
    /// picked member's detail is shown.
    /// </summary>
    public partial class CustomerDetectSearchViewForWPF : UserControl, IWPFView
    {
        private CustomerDetectViewModel viewModel;

        public CustomerDetectSearchViewForWPF()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.viewModel = viewModel as CustomerDetectViewModel;
            // DataContext takes the object as given, even when it is not a
            // CustomerDetectViewModel; the handlers below then do nothing.
            DataContext = viewModel;
            if (this.viewModel != null)
            {
                // Lets the view model put the cursor back in the keyword box.
                this.viewModel.SearchCustomerGetFocus = () => txtKeyword.Focus();
            }
        }

        private void btnSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel?.Search(txtKeyword.Text);
        }

        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are left to the text box.
            if (e.Key == Key.Enter)
            {
                viewModel?.Search(txtKeyword.Text);
            }
        }

        private void lstResult_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var customer = lstResult.SelectedItem as Customer;
            // A cleared selection or an item that is not a Customer is ignored.
            if (customer != null)
            {
                viewModel?.CustomerDetailShow(customer, true);
            }
        }
    }
}
