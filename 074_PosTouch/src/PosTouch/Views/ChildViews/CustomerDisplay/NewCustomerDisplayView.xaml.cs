/*
 * Binds the customer display's carousel view. A CustomerDisplayViewModel becomes the DataContext.
 * A null argument, or one of any other type, is ignored.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.CustomerDisplay;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// Interaction logic for NewCustomerDisplayView.xaml
    /// </summary>
    public partial class NewCustomerDisplayView : UserControl,IWPFView
    {
        private CustomerDisplayViewModel tempViewModel;

        public NewCustomerDisplayView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;

            if (viewModel is CustomerDisplayViewModel)
            {
                tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;
                // ItemsSource is assigned in code rather than through a binding. Replacing the
                // Carousels collection later does not reach the control until ViewBinding runs
                // again.
                Carousels.ItemsSource = tempViewModel.Carousels;
            }
        }
        #endregion
    }
}
