using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The till's cashier table (columns as PosTouch's CashierService writes them, read through
    /// Cashier.Create). Held in no part: written from ICashierRepository's callers (the log-in and
    /// authorisation pages, ticket and report screens) in the way CashierAuthRepository reads its
    /// table. A row whose enable is -1 is deleted (the soft-delete mark) and is found by uId only;
    /// a disabled cashier (enable 0) is still found by number so the log-in can say why it refuses.
    /// </summary>
    public class CashierRepository : ICashierRepository
    {
        public Cashier GetCashier(long uid)
        {
            return GetFirst("SELECT * FROM cashier WHERE uId = @uId", new SQLiteParameter("@uId", uid));
        }

        public Cashier GetCashier(string cashierNumber)
        {
            return GetFirst("SELECT * FROM cashier WHERE jobNumber = @jobNumber AND enable <> -1", new SQLiteParameter("@jobNumber", cashierNumber));
        }

        public bool SetCashierEnableState(long uid, int enable)
        {
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    return conn.ExecuteNonQuery("UPDATE cashier SET enable = @enable WHERE uId = @uId",
                        new SQLiteParameter("@enable", enable),
                        new SQLiteParameter("@uId", uid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        public List<Cashier> GetAllCashier()
        {
            return GetList("SELECT * FROM cashier WHERE enable <> -1");
        }

        public IEnumerable<Cashier> GetCashiers(IEnumerable<long> uids)
        {
            var parames = (uids ?? Enumerable.Empty<long>()).Distinct()
                .Select((uid, i) => (DbParameter)new SQLiteParameter($"@uid{i}", uid)).ToList();
            if (parames.Count == 0)
            {
                return new List<Cashier>();
            }
            return GetList("SELECT * FROM cashier WHERE uId IN (@uids)", new ArrayDbParameter("@uids", parames));
        }

        /// <summary>
        /// No part calls it and no part holds the daily-summary configuration table it reads.
        /// </summary>
        public CashierDailySummaryConfig GetCashierDailySummaryConfig()
        {
            throw new NotSupportedException("GetCashierDailySummaryConfig: no caller and no table for it in any part");
        }

        /// <summary>
        /// Reads the table on every call, so a sync has nothing cached to reload.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
        }

        private static Cashier GetFirst(string sql, params DbParameter[] parameters)
        {
            return GetList(sql, parameters).FirstOrDefault();
        }

        private static List<Cashier> GetList(string sql, params DbParameter[] parameters)
        {
            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    dt = conn.GetDataTable(sql, parameters);
                }
                return dt.ToObjects<Cashier>(Cashier.Create).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员失败：" + ex.ToString());
                throw ex;
            }
        }
    }
}
