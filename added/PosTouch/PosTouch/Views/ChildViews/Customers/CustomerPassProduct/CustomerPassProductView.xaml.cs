using System.Windows.Controls;
using PosTouch.ViewModels.Customers;

namespace PosTouch.Views.ChildViews.Customers.CustomerPassProduct
{
    /// <summary>
    /// The view of a member's pass products (CustomerPassProductForMotherAndBabyPage) (held in no part): shows its view model as the DataContext.
    /// </summary>
    public partial class CustomerPassProductView : UserControl, IWPFView
    {
        public CustomerPassProductView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is CustomerPassProductForMotherAndBabyViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}
