/*
 * Modal search window for pass products, opened through the static ShowDialog. The method links
 * the window and view model in both directions: it stores the window in the view model's window
 * field, makes the view model the DataContext and focuses tbSearch. The finally block clears the
 * window field whether the dialog closes normally or throws.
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
    /// PassProductSeachWindow.xaml 的交互逻辑；项目次卡查找窗口。
    /// </summary>
    public partial class PassProductSeachWindow : Window
    {
        public PassProductSeachWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(PassProductSearchViewModel passProductSearchViewModel)
        {
            try
            {
                var window = new PassProductSeachWindow();
                passProductSearchViewModel.window = window;
                window.DataContext = passProductSearchViewModel;
                // The null-conditional call skips focusing if the named search box is absent.
                window.tbSearch?.Focus();
                return window.ShowDialogEx();
            }
            finally
            {
                passProductSearchViewModel.window = null;
            }
        }
    }
}
