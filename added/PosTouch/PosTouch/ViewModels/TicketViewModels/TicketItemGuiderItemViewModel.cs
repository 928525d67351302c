using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// One guider in a guider list (TicketItemGuiderGroupViewModel.Guiders, TicketItemGuiderMultiSelectViewModel):
    /// the guider and whether it is the selected one.
    /// </summary>
    [Serializable]
    public class TicketItemGuiderItemViewModel : BaseWinFormViewModel<TicketItemGuiderItemViewModel>
    {
        private bool isSelected;

        public TicketItemGuiderItemViewModel(Guider guider)
        {
            Guider = guider;
        }

        public Guider Guider { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; NotifyPropertyChanged(o => o.IsSelected); }
        }
    }
}
