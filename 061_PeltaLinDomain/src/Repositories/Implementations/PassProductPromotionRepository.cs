/*
 * Looks up the pass product that an enabled promotion links to a product. It reads the
 * PassProductPromotion table through a per-thread connection, while the other repositories shown
 * here open connections from DBConnectionFactory.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PassProductPromotionRepository : IPassProductPromotionRepository
    {
        public Int64? GetPromotionPassProductUid(Int64 productUid)
        {
            string sql = "SELECT passProductUid FROM PassProductPromotion WHERE productUid = @productUid AND enable = 1";
            Int64? passProductUid = null;
            try
            {
                DataTable dataSource;
                using (var conn = PeltaLin.Domain.Objects.DBThreadConnection.GetThreadConnection(Databases.PeltaLin))
                {
                    dataSource = conn.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                    // Reads passProductUid as a nullable value from the rows. Null comes back when
                    // nothing is found and also when the query throws, because the catch only
                    // logs.
                    passProductUid = dataSource.FirstOrDefault(o => o.GetNullableValue<Int64>("passProductUid"));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取次卡失败：" + ex);
            }
            return passProductUid;
        }

        public IEnumerable<PassProductPromotion> GetPromotionPassProductUids(IEnumerable<Int64> productUids)
        {
            return null;
        }

    }
}
