/*
 * Shows the customer display's cart area. Its only logic is in ViewBinding, which takes a
 * CustomerDisplayViewModel and makes it the DataContext, so the XAML bindings read from that
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.CodeEncoders;
using PosTouch.ViewModels.CustomerDisplay;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// Interaction logic for CustomerDisplayCartView.xaml
    /// </summary>
    public partial class CustomerDisplayCartView : UserControl,IWPFView
    {
        private CustomerDisplayViewModel tempViewModel = null;
        #region Construct
        public CustomerDisplayCartView()
        {
            InitializeComponent();
        }
        #endregion
    
        #region IWPFView 成员
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            // A null argument, or one of any other type, leaves the stored model and DataContext
            // as they were. A later valid call replaces both.
            if (viewModel == null) return;
            if (viewModel is CustomerDisplayViewModel)
            {
                this.tempViewModel = viewModel as CustomerDisplayViewModel;
                this.DataContext = tempViewModel;
            }
        }
        #endregion
    }
}
