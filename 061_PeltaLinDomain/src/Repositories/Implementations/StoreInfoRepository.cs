/*
 * Loads the store profile as a single StoreInfoDto, joined with its e-shop reminder message and
 * its store commitment text.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class StoreInfoRepository : IStoreInfoRepository
    {
        public StoreInfoDto GetStoreInfo()
        {
            StoreInfoDto storeInfo = null;
            // The LEFT JOINs keep the store row even when no reminder or commitment exists,
            // leaving those columns null. Ordering by e.id ascending, then sc.id descending,
            // decides which joined combination FirstOrDefault takes.
            string sql = @"SELECT s.*, e.message, sc.title, sc.content,sc.signature,sc.commitmentTime FROM storeInfo s LEFT JOIN eshopremind e ON s.userId = e.userId  
                           LEFT JOIN storecommitment sc ON s.userId = sc.userId ORDER BY e.id,sc.id DESC";

            try
            {
                DataTable dt = null;
                using (var work = DBConnectionFactory.Create())
                {
                    dt = work.GetDataTable(sql);
                }

                storeInfo = dt.FirstOrDefault<StoreInfoDto>();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers receive null.
                LoggerFactory.GetLogger().ErrorAsync("获取StoreInfoDto出错：" + ex.ToString());
            }

            return storeInfo;
        }
    }
}
