/*
 * Tells which of the given product uids still exist and have not been deleted from the shop, using
 * one parameterised query on the AppData database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository
    {
        /// <summary>
        /// Products deleted from the shop carry enable = -1 (as the edit list hides them).
        /// </summary>
        public Dictionary<long, bool> IsProductByUids(IEnumerable<long> productUids)
        {
            // Only found uids get an entry, always true, so a missing key rather than a false
            // value marks a uid that is absent or deleted.
            var result = new Dictionary<long, bool>();
            // Duplicates are dropped so each uid gets one placeholder; null or empty input returns
            // the empty dictionary with no query.
            var uids = (productUids ?? Enumerable.Empty<long>()).Distinct().ToList();
            if (uids.Count == 0)
            {
                return result;
            }

            // Placeholders are numbered by position, @uid0, @uid1 and so on, and the parameters
            // built below pair each uid with the name at the same index.
            var names = uids.Select((uid, i) => "@uid" + i).ToList();
            var sql = "SELECT uId FROM product WHERE uId IN (" + string.Join(",", names) + ") AND (enable IS NULL OR enable <> -1)";
            using (var db = DBConnectionFactory.Create(Databases.AppData))
            {
                var table = db.GetDataTable(sql, uids.Select((uid, i) => new SQLiteParameter(names[i], uid)).ToArray());
                foreach (DataRow row in table.Rows)
                {
                    // Example: input [3, 3, 9] with product 9 at enable -1 gives {3: true}.
                    result[Convert.ToInt64(row["uId"])] = true;
                }
            }
            return result;
        }
    }
}
