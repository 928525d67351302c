/*
 * Presents the ticket item editor in a 1366x768 Windows Forms page, using a view model the caller
 * supplies.
 */
using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.TicketItemEdtor;

namespace PosTouch.Views.Pages
{
    class TicketItemEdtorPage : BaseWinFormPage<TicketItemEditorView>
    {
        public TicketItemEdtorPage(TicketItemEditorViewModel ticketItemViewModel) : base(true)
        {
            FormSize = new Size(1366, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = ticketItemViewModel;
        }

        /// <summary>
        /// Returns a new TicketItemEditorView on every call.
        /// </summary>
        public override TicketItemEditorView RenderPageView()
        {
            return new TicketItemEditorView();
        }
    }
}
