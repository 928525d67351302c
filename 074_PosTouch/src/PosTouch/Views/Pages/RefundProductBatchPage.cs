/*
 * Shows batch refunding of products in a 1024×768 normal-state form bound to the given
 * RefundProductBatchViewModel, with RenderPageView returning a new RefundProductBatchView that is
 * used directly as the page view, not hosted.
 */
using System.Windows;
using PeltaLin.UIKit;
using System.Windows.Forms.Integration;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.SalesTicket;

namespace PosTouch.Views.Pages
{
    internal class RefundProductBatchPage : BaseWinFormPage<RefundProductBatchView>
    {
        public RefundProductBatchPage(RefundProductBatchViewModel viewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.PageViewModel = viewModel;
        }

        public override RefundProductBatchView RenderPageView()
        {
            return new RefundProductBatchView();
        }
    }
}
