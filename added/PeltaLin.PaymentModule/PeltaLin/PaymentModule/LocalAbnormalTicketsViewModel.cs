using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Selector over the abnormal tickets kept in the local till database (held in no part; written
    /// from AbnormalTicketManagerViewModel): searches ITicketRepository.GetAbnormalTickets by keyword
    /// (ticket number or customer phone).
    /// </summary>
    internal class LocalAbnormalTicketsViewModel : TicketSelectorViewModel
    {
        protected override IEnumerable<AbnormalTicketViewModel> Search(string keyword)
        {
            var tickets = ObjectsContainer.GetObject<ITicketRepository>().GetAbnormalTickets(keyword, null, null, null, 0, 0);
            return tickets?.Where(t => t != null).Select(t => new AbnormalTicketViewModel(t)).ToList();
        }
    }
}
