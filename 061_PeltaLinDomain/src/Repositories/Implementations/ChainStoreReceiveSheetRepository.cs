/*
 * Counts the chain-store receive sheets whose status column equals the given value. It loads every
 * matching row into a DataTable and returns the row count. Any failure is logged and reported as
 * 0, so callers cannot tell an error from an empty result.
 */
using PeltaLin.Domain.Objects;
using System;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;
using System.Data;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ChainStoreReceiveSheetRepository : IChainStoreReceiveSheetRepository
    {
        public int GetChainStoreReceiveSheetCountForState(string status)
        {
            string sql = @"SELECT * FROM chainstorereceivesheet WHERE status = @status";
            try
            {
                System.Data.DataTable dt;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@status", status));
                }
                // The connection is already disposed at this point, and the DataTable still holds
                // the fetched rows in memory.
                return dt.Rows.Count;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return 0;
            }
        }
    }
}
