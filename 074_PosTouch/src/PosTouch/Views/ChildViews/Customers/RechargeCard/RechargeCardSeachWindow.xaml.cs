/*
 * Modal search window for recharge cards, opened through the static ShowDialog. Before showing,
 * the view model receives the window in its window field and becomes the DataContext, and the
 * search box gets focus. Once ShowDialogEx returns or throws, the finally block sets the view
 * model's window field back to null.
 */
using System.Windows;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels.Customers.RechargeCard;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// RechargeCardSeachWindow.xaml 的交互逻辑；充值卡搜索窗口。
    /// </summary>
    public partial class RechargeCardSeachWindow : Window
    {
        public RechargeCardSeachWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(RechargeCardSearchViewModel rechargeCardSearchViewModel)
        {
            try
            {
                var window = new RechargeCardSeachWindow();
                rechargeCardSearchViewModel.window = window;
                window.DataContext = rechargeCardSearchViewModel;
                window.tbSearch?.Focus();
                return window.ShowDialogEx();
            }
            finally
            {
                rechargeCardSearchViewModel.window = null;
            }
        }
    }
}
