using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>Table states read by several uids (the table screens' multi-select).</summary>
    public static class TableStatusRepositoryExtensions
    {
        /// <summary>The table states of the uids that exist, in the order of the uids.</summary>
        public static List<TableStatus> GetTableStatusByUids(this ITableStatusRepository repository, IEnumerable<long> uids)
        {
            return (uids ?? Enumerable.Empty<long>()).Distinct()
                .Select(repository.GetTableStatusByUid)
                .Where(o => o != null)
                .ToList();
        }
    }
}
