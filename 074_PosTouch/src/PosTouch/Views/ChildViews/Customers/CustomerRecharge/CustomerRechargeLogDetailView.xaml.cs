/*
 * Window showing one recharge log detail, bound to the view model passed to its constructor.
 */
using PosTouch.ViewModels.Customers.CustomerRecharge;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerRecharge
{
    /// <summary>
    /// CustomerRechargeLogDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerRechargeLogDetailView : Window
    {
        public CustomerRechargeLogDetailView(CustomerRechargeLogDetailViewModel view)
        {
            InitializeComponent();
            this.DataContext = view;
            // The view model keeps a reference to this window so that it can act on the window
            // showing it.
            view.window = this;
        }
    }
}
