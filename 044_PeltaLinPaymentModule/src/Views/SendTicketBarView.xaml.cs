/*
 * Bar with a button that uploads a ticket, reports the result in a message box, and then refreshes
 * the ticket list.
 */
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SendTicketBarView.xaml 的交互逻辑
    /// </summary>
    public partial class SendTicketBarView : UserControlEx
    {
        public SendTicketBarView()
        {
            InitializeComponent();
        }

        private void SendTicketClick(object sender, RoutedEventArgs e)
        {
            // The ticket comes from the button's DataContext. If there is none, success is false
            // and the message shown is the empty msg.
            var ticket = (sender as Button)?.DataContext as TicketUploadViewModel;

            string msg = "";

            bool success = ticket?.Execute(out msg) ?? false;

            if (success)
            {
                MessageBox.OKShow(
                    Window.GetWindow(this),
                    "单据上传成功！".Localize(),
                    "提示".Localize());
            }
            else
            {
                MessageBox.OKShow(
                   Window.GetWindow(this),
                   msg,
                   "提示".Localize());
            }


            // The list is refreshed whether or not the upload succeeded. Once the search
            // completes, the first ticket in the refreshed list is selected.
            var currentTicketSelector = (this.DataContext as AbnormalTicketManagerViewModel)?.CurrentTicketSelector;

            currentTicketSelector?.SearchAsync(() =>
            {
                var tickets = currentTicketSelector.Tickets;
                if (tickets != null)
                {
                    tickets.FirstOrDefault()?.Select();
                }
            });
        }
    }
}
