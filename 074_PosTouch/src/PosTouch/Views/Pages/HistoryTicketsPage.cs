/*
 * Lists a customer's historic tickets in a 1024x768 normal-state page, building a new
 * HistoryTicketsViewModel from the customer and rendering a new HistoryTicketsView on each call.
 */
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.SalesTicket.HistoryTicketsForPet;

namespace PosTouch.Views.Pages
{
    internal class HistoryTicketsPage : BaseWinFormPage<ElementHostView>
    {

        /// <summary>
        /// Typed reference to the model also assigned to PageViewModel; the detail page accepts
        /// this type as its model.
        /// </summary>
        public HistoryTicketsViewModel ViewModel { get; set; }
        public HistoryTicketsPage(Customer customer) : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Normal;
            ViewModel = new HistoryTicketsViewModel(customer);
            PageViewModel = ViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new HistoryTicketsView());
        }
    }
}
