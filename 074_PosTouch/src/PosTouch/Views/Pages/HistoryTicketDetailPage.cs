/*
 * Shows one historic ticket in a 720x640 normal-state page, taking an existing
 * HistoryTicketsViewModel rather than building one, the same model type the history list page
 * creates.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.SalesTicket;

namespace PosTouch.Views.Pages
{
    internal class HistoryTicketDetailPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Same instance as PageViewModel, kept with its concrete type.
        /// </summary>
        public HistoryTicketsViewModel ViewModel { get; set; }
        
        public HistoryTicketDetailPage(HistoryTicketsViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(720, 640);
            WindowState = FormWindowState.Normal;
            ViewModel = model;
            PageViewModel = ViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new HistoryTicketDetailView());
        }
    }
}
