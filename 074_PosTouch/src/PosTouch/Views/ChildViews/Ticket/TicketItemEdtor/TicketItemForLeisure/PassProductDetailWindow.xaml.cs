/*
 * Code-behind for a modal window showing pass product details for a ticket item.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using PosTouch.ViewModels.TicketViewModels.TicketDetail;
using PosTouch.Views.Pages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    /// <summary>
    /// PassProductDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PassProductDetailWindow : WindowEx
    {
        public PassProductDetailWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(PassProductDetailViewModel viewModel)
        {
            var window = new PassProductDetailWindow
            {
                DataContext = viewModel
            };

            // The shopping cart page's window becomes the owner when that page is current;
            // otherwise IntPtr.Zero is passed, and the dialog's nullable bool result is returned.
            window.SetOwner(Pages.ShoppingcartPage.Current?.GetWindowHandle() ?? IntPtr.Zero);
            return window.ShowDialogEx();
        }
    }
}
