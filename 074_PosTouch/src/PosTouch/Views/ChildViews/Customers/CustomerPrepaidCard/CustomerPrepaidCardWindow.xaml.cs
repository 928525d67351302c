/*
 * Shows the prepaid card window modally for a view model: binds it as DataContext, hands it the
 * window through windowEx, and opens maximized or normal according to GlobalProperty.IsWinMax.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Customers.CustomerPrepaidCard;

namespace PosTouch.Views.ChildViews.Customers.CustomerPrepaidCard
{
    /// <summary>
    /// CustomerPrepaidCardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerPrepaidCardWindow : WindowEx
    {
        public CustomerPrepaidCardWindow()
        {
            InitializeComponent();
        }

        public static Boolean? ShowDialog(CustomerPrepaidCardViewModel prepaidCardViewModel)
        {
            try
            {
                var dialog = new CustomerPrepaidCardWindow();
                dialog.DataContext = prepaidCardViewModel;
                prepaidCardViewModel.windowEx = dialog;
                dialog.WindowState = GlobalProperty.IsWinMax ? WindowState.Maximized : WindowState.Normal;

                return dialog.ShowDialogEx();
            }
            finally
            {
                // Runs whether the dialog returns or throws, so the view model does not keep the
                // closed window.
                prepaidCardViewModel.windowEx = null;
            }
        }
    }
}
