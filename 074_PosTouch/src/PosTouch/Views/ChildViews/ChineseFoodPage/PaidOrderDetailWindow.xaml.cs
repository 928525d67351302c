/*
 * Shows the paid-order details as a modal dialog through the static ShowDialog. For the length of
 * the dialog, the view model can reach its window through PaidOrderDetailWindow. The finally block
 * resets that reference to null even when showing the dialog throws.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// PaidOrderDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PaidOrderDetailWindow : Window
    {
        public PaidOrderDetailWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(PaidOrderDetailViewModel paidOrderDetailViewModel)
        {
            try
            {
                var paidOrderDetailWindow = new PaidOrderDetailWindow();
                paidOrderDetailWindow.DataContext = paidOrderDetailViewModel;
                paidOrderDetailViewModel.PaidOrderDetailWindow = paidOrderDetailWindow;
                return paidOrderDetailWindow.ShowDialogEx();
            }
            finally
            {
                paidOrderDetailViewModel.PaidOrderDetailWindow = null;
            }
        }
    }
}
