/*
 * WPF user control implementing IWPFView; page and locator are plain properties, and ViewBinding
 * makes the given view model the DataContext used by the XAML bindings.
 */
using PeltaLin;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MenuViews
{
    public partial class CustomerServicesViewForWPF : UserControl, IWPFView
    {
        public CustomerServicesViewForWPF()
        {
            InitializeComponent();

        }
        #region IView Members

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            DataContext = viewModel;
        }
        #endregion
    }
}
