/*
 * Finds which open held orders on live tables contain a given product, optionally within one area,
 * for the POS database. It returns per order and table the summed quantity plus table, area and
 * opening time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class PendingOrderRepository
    {
        /// <summary>
        /// Held orders not finished (state 4) on table statuses not deleted (status 8), joined to their table and
        /// area; the empty list when none matches or the query fails.
        /// </summary>
        public IEnumerable<PendingOrderProductTableSearchResult> GetProductTableSearchResults(long productUid, long? areaUid)
        {
            var results = new List<PendingOrderProductTableSearchResult>();
            // GROUP BY adds up one product's lines per order and table, so lines of 2 and 3 give
            // one row with quantity 5. LEFT JOINs keep orders whose table or area row is missing,
            // and ifnull turns those into area 0 and empty names. ifnull on state and status makes
            // a NULL count as not excluded.
            const string sql = @"SELECT i.productUid AS productUid, max(i.productName) AS productName, sum(i.quantity) AS quantity,
       p.uid AS pendingOrderUid, t.uid AS tableStatusUid, t.tableUid AS tableUid,
       ifnull(rt.restaurantAreaUId, 0) AS areaUid, ifnull(rt.name, '') AS tableName, ifnull(ra.name, '') AS areaName,
       t.createdDateTime AS openTableTime, t.status AS status
FROM pendingOrderItem i
JOIN pendingOrder p ON i.pendingOrderUid = p.uid
JOIN tableStatus t ON p.tableStatusUid = t.uid
LEFT JOIN restaurantTable rt ON t.tableUid = rt.uId
LEFT JOIN restaurantArea ra ON rt.restaurantAreaUId = ra.uId
WHERE i.productUid = @productUid
  AND ifnull(p.state, 0) != 4
  AND ifnull(t.status, 0) != 8
  AND (@areaUid IS NULL OR rt.restaurantAreaUId = @areaUid)
GROUP BY p.uid, t.uid, i.productUid
ORDER BY t.createdDateTime, t.uid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.POS))
                {
                    // A null areaUid is sent as DBNull, which makes "@areaUid IS NULL" true and
                    // lets every area through. With an area given, orders with no matching table
                    // row drop out.
                    var dt = conn.GetDataTable(sql,
                        new SQLiteParameter("@productUid", productUid),
                        new SQLiteParameter("@areaUid", (object)areaUid ?? DBNull.Value));
                    // A failed read is logged with the exception, and results stays empty.
                    results = dt.ToObjects(o => PendingOrderProductTableSearchResult.Create(o));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetProductTableSearchResults失败！", ex);
            }
            return results;
        }
    }
}
