/*
 * Reads one user's editable-range rows from storeproducteditablerangesetting, ordered by id, and
 * maps each row to a StoreProductEditableRangeSetting. A userId of zero or less, or any exception,
 * yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 门店商品可编辑范围设置表 数据操作
    /// </summary>
    public class StoreProductEditableRangeSettingRepository : IStoreProductEditableRangeSettingRepository
    {
        public IEnumerable<StoreProductEditableRangeSetting> GetSettings(int userId)
        {
            if (userId <= 0)
            {
                return Enumerable.Empty<StoreProductEditableRangeSetting>();
            }

            try
            {
                const string sql = "SELECT id, userId, uid, entityType, entityKey, includeType FROM storeproducteditablerangesetting WHERE userId = @userId ORDER BY id";
                DataTable dataTable;
                // The connection is disposed before mapping, so rows are converted from the
                // DataTable after the database is released.
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dataTable = conn.GetDataTable(sql, new SQLiteParameter("@userId", userId));
                }
                // ToList enumerates here, inside the try, so a mapping error is caught and logged
                // below instead of surfacing when the caller iterates.
                return dataTable.ToObjects<StoreProductEditableRangeSetting>(row => StoreProductEditableRangeSetting.Create(row)).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetSettings 异常！ ", ex);
                return Enumerable.Empty<StoreProductEditableRangeSetting>();
            }
        }
    }
}
