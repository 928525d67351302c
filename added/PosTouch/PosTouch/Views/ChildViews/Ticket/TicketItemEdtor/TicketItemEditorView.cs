using PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor
{
    /// <summary>
    /// The ticket item editor of TicketItemEdtorPage: the leisure editor's work place (TicketItemWorkPlaceLayout)
    /// in a Windows Forms host.
    /// </summary>
    public class TicketItemEditorView : ElementHostView
    {
        public TicketItemEditorView()
            : base(new TicketItemWorkPlaceLayout())
        {
        }
    }
}
