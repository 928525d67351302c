/*
 * Order-detail window that binds the given view model as its DataContext and stores itself on that
 * model so the model can reach the window. Passed null, it shows unbound.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;

namespace PeltaLin.WebOrderModule.WriteOff.Views.OrderDetail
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
                DataContext = orderDetailViewModel;
                orderDetailViewModel.OrderDetailWindow = this;
            }
        }
    }
}
