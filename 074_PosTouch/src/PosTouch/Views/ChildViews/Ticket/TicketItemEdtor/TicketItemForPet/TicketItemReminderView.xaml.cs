/*
 * Code-behind for the reminder view; its only logic is binding, taking a
 * TicketItemReminderViewModel as its data context, the same instance the left reminder layout
 * gives the pet-selection view.
 */
using PosTouch.ViewModels.TicketViewModels;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForPet
{
    /// <summary>
    /// TicketItemReminderView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemReminderView : UserControl, IWPFView
    {
        public TicketItemReminderView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Null or any other view model type is ignored, so the previous DataContext stays bound.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                if (viewModel is TicketItemReminderViewModel)
                {
                    TicketItemReminderViewModel model = viewModel as TicketItemReminderViewModel;
                    this.DataContext = model;
                }
            }
        }
    }
}
