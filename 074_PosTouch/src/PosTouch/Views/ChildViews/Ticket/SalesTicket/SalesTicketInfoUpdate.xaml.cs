/*
 * Dialog window for editing sales ticket information, bound to the view model passed to its
 * constructor. OK runs that view model's ConfirmCommand and then sets DialogResult to true, which
 * closes the window. The close button closes without a result, and the popup button only shuts the
 * keyboard popup.
 */
using PosTouch.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    /// <summary>
    /// SalesTicketInfoUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class SalesTicketInfoUpdate : PeltaLin.UIKit.Controls.WindowEx
    {
        private SalesTicketInfoUpdateViewModel _salesTicketInfoUpdateViewModel1;

        public SalesTicketInfoUpdate(SalesTicketInfoUpdateViewModel salesTicketInfoUpdateViewModel)
        {
            this.InitializeComponent();
            this._salesTicketInfoUpdateViewModel1 = salesTicketInfoUpdateViewModel;
            this.DataContext = salesTicketInfoUpdateViewModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnPopupClose_Click(object sender, RoutedEventArgs e)
        {
            this.ctrlKeyboardPopup.IsOpen = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With a null view model OK does nothing and the window stays open.
            if (this._salesTicketInfoUpdateViewModel1 != null)
            {
                this._salesTicketInfoUpdateViewModel1.ConfirmCommand.Execute(null);
                this.DialogResult = true;
            }
        }
    }
}
