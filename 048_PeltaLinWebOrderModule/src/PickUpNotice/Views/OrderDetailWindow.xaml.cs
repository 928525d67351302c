/*
 * Code-behind for the order detail window: it builds the view and, when a view model is given,
 * hands that model a reference to this window and makes it the binding source.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using PeltaLin.WebOrderModule.PickUpNotice.ViewModels;

namespace PeltaLin.WebOrderModule.PickUpNotice.Views
{
    /// <summary>
    /// OrderDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OrderDetailWindow : WindowEx
    {
        public OrderDetailWindow(OrderDetailViewModel orderDetailViewModel)
        {
            InitializeComponent();
            if (orderDetailViewModel != null)
            {
                orderDetailViewModel.OrderDetailWindow = this;
                this.DataContext = orderDetailViewModel;
            }
        }
    }
}
