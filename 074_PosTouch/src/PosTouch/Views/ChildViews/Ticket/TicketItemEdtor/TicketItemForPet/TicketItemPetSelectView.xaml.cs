/*
 * Code-behind for the pet-selection view; it does nothing beyond binding, taking the reminder view
 * model as its data context, the same instance the left reminder layout gives the reminder view.
 */
using PosTouch.ViewModels.TicketViewModels;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForPet
{
    /// <summary>
    /// TicketItemPetSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemPetSelectView : UserControl, IWPFView
    {
        public TicketItemPetSelectView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Null or non-TicketItemReminderViewModel input is ignored, leaving any earlier
        /// DataContext in place.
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
