/*
 * Connects the carousel customer display to its view model. The view model becomes the
 * DataContext, and its Carousels collection is assigned straight to the Carousels items control.
 * Any other object type leaves both unchanged.
 */
using PosTouch.ViewModels.CustomerDisplay;
using System.Windows;


namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// 轮播客显
    /// </summary>
    public partial class FCZCustomerDisplayView : System.Windows.Controls.UserControl, IWPFView
    {
        public FCZCustomerDisplayView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        private CustomerDisplayViewModel tempViewModel;


        /// <summary>
        /// viewModel绑定
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;

            if (viewModel is CustomerDisplayViewModel)
            {
                tempViewModel = viewModel as CustomerDisplayViewModel;

                this.DataContext = tempViewModel;

                // Setting ItemsSource directly overrides any binding on Carousels, so the list
                // always follows the view model passed in most recently.
                Carousels.ItemsSource = tempViewModel.Carousels;

            }
        }
    }
}
