/*
 * Shows the ticket item editor in a 768x740 normal-state page bound to a
 * TicketItemEditorViewModel; each render returns a new TicketItemWorkPlaceLayout in an
 * ElementHostView, a different layout from the size-and-consumables page built on the same model
 * type.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure;

namespace PosTouch.Views.Pages
{
    class TicketItenEdtorPageForLeisure : BaseWinFormPage<ElementHostView>
    {
        public TicketItenEdtorPageForLeisure(TicketItemEditorViewModel ticketItemViewModel ) : base(true)
        {
            FormSize = new System.Drawing.Size(768, 740);
            WindowState = FormWindowState.Normal;
            PageViewModel = ticketItemViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new TicketItemWorkPlaceLayout());
        }
    }
}
