/*
 * A WPF user control whose ViewBinding sets the data context only when given a
 * HistoryTicketsViewModel; any other object is ignored and the earlier context stays in place.
 * CurrentPage and ViewLocator are plain settable properties.
 */
using System.Windows.Controls;

using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket {
    /// HistoryTicketDetailView.xaml 的交互逻辑
    public partial class HistoryTicketDetailView : UserControl, IWPFView {
        public HistoryTicketDetailView() {
            InitializeComponent();
        }
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel) {
            if (viewModel is HistoryTicketsViewModel) this.DataContext = viewModel;
        }
    }
}
