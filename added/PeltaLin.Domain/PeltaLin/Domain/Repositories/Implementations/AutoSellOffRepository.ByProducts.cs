/*
 * Reads the auto sell-off rows for a set of products from the Main database with one parameterised
 * IN query, mapping each row through AutoSellOffItem.Create. A null or empty input, or a failed
 * read (logged), gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class AutoSellOffRepository
    {
        public IEnumerable<AutoSellOffItem> GetByProductUids(IEnumerable<long> productUids)
        {
            var result = new List<AutoSellOffItem>();
            // Distinct drops repeated uids before parameters are built; for example, [5, 5, 9]
            // becomes two parameters instead of three.
            var uids = productUids?.Distinct().ToList() ?? new List<long>();
            if (!uids.Any())
            {
                return result;
            }
            // Each uid gets its own numbered parameter, so [5, 9] yields @productUid0=5 and
            // @productUid1=9, and the SQL reads IN (@productUid0,@productUid1).
            var parameters = uids.Select((uid, index) => (DbParameter)new SQLiteParameter("@productUid" + index, uid)).ToArray();
            var sql = "SELECT * FROM autoSellOff WHERE productUid IN (" + string.Join(",", parameters.Select(o => o.ParameterName)) + ")";
            try
            {
                System.Data.DataTable dt;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main, 1000))
                {
                    // The table is filled while the connection is open, and rows are mapped only
                    // after it is disposed.
                    dt = conn.GetDataTable(sql, parameters);
                }
                // If mapping throws, result keeps its initial empty list, because the assignment
                // never completes.
                result = dt.ToObjects(row => AutoSellOffItem.Create(row));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取自动沽清商品出错：" + e.ToString());
            }
            return result;
        }
    }
}
