using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The guider panel of a ticket item editor (TicketItemWorkPlaceLeft): the guiders who may serve the line's
    /// product (IGuiderRepository.GetGuiders), those already on the line selected; GuiderSelectCommand turns a
    /// guider on or off; SaleGuiders gives the selected ones as the line's guiders.
    /// </summary>
    public class TicketItemGuiderViewModel : BaseWinFormViewModel<TicketItemGuiderViewModel>
    {
        public TicketItemGuiderViewModel(long productUId, IEnumerable<SaleGuider> lineGuiders)
        {
            var chosen = new HashSet<long>((lineGuiders ?? Enumerable.Empty<SaleGuider>()).Select(o => o.GuiderUid));
            var guiders = ObjectsContainer.GetObject<IGuiderRepository>().GetGuiders(productUId) ?? Enumerable.Empty<Guider>();
            Guiders = new ObservableCollection<TicketItemGuiderItemViewModel>(
                guiders.Select(o => new TicketItemGuiderItemViewModel(o) { IsSelected = chosen.Contains(o.UId) }));
        }

        public ObservableCollection<TicketItemGuiderItemViewModel> Guiders { get; private set; }

        public IViewCommand GuiderSelectCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var item = o as TicketItemGuiderItemViewModel;
                    if (item != null) item.IsSelected = !item.IsSelected;
                });
            }
        }

        /// <summary>
        /// The selected guiders as the line's sale guiders.
        /// </summary>
        public List<SaleGuider> SaleGuiders
        {
            get
            {
                return Guiders.Where(o => o.IsSelected)
                    .Select(o => new SaleGuider { GuiderUid = o.Guider.UId, GuiderName = o.Guider.Name, GuiderJobNumber = o.Guider.JobNumber })
                    .ToList();
            }
        }
    }
}
