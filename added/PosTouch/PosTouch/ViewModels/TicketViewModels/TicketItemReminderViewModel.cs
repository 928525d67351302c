namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The reminder and pet panels of a pet-shop ticket item (TicketItemReminderView, TicketItemPetSelectView); the views bind it, no member of it is read by the built screens.
    /// </summary>
    public class TicketItemReminderViewModel : BaseWinFormViewModel<TicketItemReminderViewModel>
    {
    }
}
