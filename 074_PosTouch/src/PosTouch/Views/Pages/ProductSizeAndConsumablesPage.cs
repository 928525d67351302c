/*
 * Shows a ticket item's size and consumables in a 480x590 normal-state page bound to a
 * TicketItemEditorViewModel, the same model type the leisure ticket item editor page takes; each
 * render wraps a new ProductSizeAndConsumablesView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure;

namespace PosTouch.Views.Pages
{
    internal class ProductSizeAndConsumablesPage: BaseWinFormPage<ElementHostView>
    {
        public ProductSizeAndConsumablesPage(TicketItemEditorViewModel ticketItemEditorView) : base(true)
        {
            FormSize = new System.Drawing.Size(480, 590);
            WindowState = FormWindowState.Normal;
            PageViewModel = ticketItemEditorView;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new ProductSizeAndConsumablesView());
        }
    }
}
