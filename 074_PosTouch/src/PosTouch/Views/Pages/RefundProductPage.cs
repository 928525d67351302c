/*
 * Hosts the product refund layout in a 1024×768 normal-state form bound to the supplied
 * RefundProductViewModel; RenderPageView returns a new RefundProductLayout for every call, used
 * directly rather than wrapped.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.SalesTicket;

namespace PosTouch.Views.Pages
{
    internal class RefundProductPage : BaseWinFormPage<RefundProductLayout>
    {
        public RefundProductPage(RefundProductViewModel viewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.PageViewModel = viewModel;
        }

        public override RefundProductLayout RenderPageView()
        {
            return new RefundProductLayout();
        }


    }
}
