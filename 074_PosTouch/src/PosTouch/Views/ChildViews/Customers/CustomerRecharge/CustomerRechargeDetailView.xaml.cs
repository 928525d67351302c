/*
 * WPF user control for the recharge detail screen; it receives its view model through the IWPFView
 * ViewBinding method instead of its constructor.
 */
using PosTouch.ViewModels.Customers.CustomerRecharge;
using PosTouch.ViewModels.Products;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerRecharge
{
    /// <summary>
    /// CustomerRechargeDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerRechargeDetailView : UserControl, IWPFView
    {
        public CustomerRechargeDetailView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A view model of any other type is ignored and the current DataContext stays as it
            // was, so the bindings only ever see a CustomerRechargeDetailViewModel.
            if(viewModel is CustomerRechargeDetailViewModel)
            {
                this.DataContext = viewModel;
            }
        }
    }
}
