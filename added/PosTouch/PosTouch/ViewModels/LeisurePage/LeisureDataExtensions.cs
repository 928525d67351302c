using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;

namespace PosTouch.ViewModels.LeisurePage
{
    /// <summary>
    /// What the leisure board asks of the held-order repository and the host services, over their built members.
    /// </summary>
    internal static class LeisureDataExtensions
    {
        /// <summary>All held orders of the till (with their lines), read one by one by their uids.</summary>
        internal static List<PendingOrderExtend> GetAllPendingOrders(this IPendingOrderRepository repository)
        {
            var uids = repository.GetPendingOrderUids();
            if (uids == null)
            {
                return null;
            }
            return uids.Select(uid => repository.GetPendinOrderByUid(uid)).Where(o => o != null && o.Order != null).ToList();
        }

        /// <summary>
        /// The held orders of the leisure board are kept in the till's own database (posDB), which the start
        /// opens: nothing is left to prepare here.
        /// </summary>
        internal static void InitDataBase(this IHostExtensionServices services)
        {
        }
    }
}
