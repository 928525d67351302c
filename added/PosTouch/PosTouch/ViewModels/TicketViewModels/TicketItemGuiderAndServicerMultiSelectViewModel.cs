using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The guider and servicer picker of a retail ticket item (TicketItemGuiderAndServicerMultiSelectView, reached
    /// through the item's TicketItemForRetailItemViewModel.ViewModel): the guiders and the servicers to choose from,
    /// each a TicketItemGuiderItemViewModel as in the guider picker beside it.
    /// </summary>
    public class TicketItemGuiderAndServicerMultiSelectViewModel : BaseWinFormViewModel<TicketItemGuiderAndServicerMultiSelectViewModel>
    {
        public TicketItemGuiderAndServicerMultiSelectViewModel()
        {
            GuiderItemViewModels = new ObservableCollection<TicketItemGuiderItemViewModel>();
            ServicerItemViewModels = new ObservableCollection<TicketItemGuiderItemViewModel>();
        }

        public ObservableCollection<TicketItemGuiderItemViewModel> GuiderItemViewModels { get; private set; }

        public ObservableCollection<TicketItemGuiderItemViewModel> ServicerItemViewModels { get; private set; }
    }
}
