using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The reminder and pet panels of a pet-shop ticket item (TicketItemReminderView, TicketItemPetSelectView); the
    /// views bind it. CustomerPetItems are the member's pets to choose from, one selected at a time
    /// (CustomerPetViewModel).
    /// </summary>
    public class TicketItemReminderViewModel : BaseWinFormViewModel<TicketItemReminderViewModel>
    {
        public ObservableCollection<CustomerPetViewModel> CustomerPetItems { get; } = new ObservableCollection<CustomerPetViewModel>();

        /// <summary>
        /// The guider picker shown above the reminder (TicketItemLeftReminderLayout's guider area).
        /// </summary>
        public TicketItemGuiderMultiSelectViewModel TicketItemGuiderMultiSelectViewModel { get; set; } = new TicketItemGuiderMultiSelectViewModel();

        /// <summary>
        /// The panel is the next-consumption reminder (TicketItemLeftReminderView); else the pet item's guider
        /// panel (TicketItemLeftGuiderForPetView), as the ticket item editor's left panel selector chooses.
        /// </summary>
        public bool IsReminder { get; set; }
    }
}
