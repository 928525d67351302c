/*
 * Builds an UPDATE that sets status and updatedDateTime from parameters for TableStatus rows whose
 * uid is in the comma-joined id list.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations {
    public static class TableStatusStateUpdateSql {
        public static string Build(IEnumerable<long> uids = null) {
            string uidClause = uids == null ? string.Empty : string.Join(",", uids.ToArray());
            return "UPDATE TableStatus SET status=@status,updatedDateTime=@updatedDateTime WHERE uid IN (" + uidClause + ")";
        }
    }
}
