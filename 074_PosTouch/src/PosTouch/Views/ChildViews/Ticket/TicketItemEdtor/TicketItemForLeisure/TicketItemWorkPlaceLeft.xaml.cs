/*
 * A WPF user control whose ViewBinding sets the data context only when given a
 * TicketItemGuiderViewModel; any other object is ignored and the previous context is kept.
 * CurrentPage and ViewLocator are plain settable properties.
 */
using System.Windows.Controls;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure {
    /// TicketItemWorkPlaceLeft.xaml 的交互逻辑
    public partial class TicketItemWorkPlaceLeft : UserControl, IWPFView {
        public TicketItemWorkPlaceLeft() {
            InitializeComponent();
        }


        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel) {
            TicketItemGuiderViewModel model = viewModel as TicketItemGuiderViewModel;
            if (model != null) {
                this.DataContext = model;
            }
        }

    }
}
