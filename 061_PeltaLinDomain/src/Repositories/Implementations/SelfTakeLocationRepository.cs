/*
 * Looks up one self-take location row by uid in PeltaLinDb and maps it to a SelfTakeLocation. A
 * uid with no row gives null from FirstOrDefault. A query error is logged and leaves the empty
 * instance created beforehand as the result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class SelfTakeLocationRepository : ISelfTakeLocationRepository
    {
        public SelfTakeLocation GetSelfTakeLocationByUid(long uid)
        {
            SelfTakeLocation selfTakeLocation = new SelfTakeLocation();

            string sql = "SELECT * FROM selfTakeLocation WHERE uid = @uid";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    System.Data.DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));

                    // Mapping happens inside the using block, while the connection is still open.
                    selfTakeLocation = dt.ToObjects<SelfTakeLocation>().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "根据uid获取网点信息出错！", ex);
            }
            return selfTakeLocation;
        }
    }
}
