/*
 * Code-behind for a customer body control that binds to a CustomerDetectDetailViewModel and keeps
 * a typed reference to it beside the data context.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect
{
    /// <summary>
    /// CustomerBodyViewForWPF.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerBodyViewForWPF : UserControl, IWPFView
    {
        public CustomerBodyViewForWPF()
        {
            InitializeComponent();
        }

        CustomerDetectDetailViewModel tempViewModel;

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Any other argument, including null, is ignored and leaves the earlier data context
            // and field in place.
            if (viewModel != null && viewModel is CustomerDetectDetailViewModel)
            {
                tempViewModel = viewModel as CustomerDetectDetailViewModel;
                this.DataContext = tempViewModel;
            }
 

        }
    }
}
