/*
 * Stores and reads cashier permission rows in the cashierAuth table, and category ids from
 * cashierProductAuth, all in one SQLite database. Each single-row method opens its own connection,
 * runs one parameterized statement and reports success as more than zero rows affected. The list
 * methods queue one statement per item on a unit of work and take their result from SaveChanges.
 * Failures are logged and rethrown, except in the pager, which has no handler. A static,
 * lock-guarded cache keyed by AuthUId holds one cashier's permissions; GetAuthByCashierId reloads
 * it only when the cashier id changes, while both RefreshCache overloads force a reload.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Instances hold no state of their own; the only shared state is the static cache further
    /// down, which every instance reads and replaces.
    /// </summary>
    public class CashierAuthRepository : ICashierAuthRepository, ICacheable
    {
        #region Public methods

        /// <summary>
        /// 增加一条收银员权限表数据
        /// </summary>
        public bool AddCashierAuth(CashierAuth cashierAuth)
        {
            bool isExcuteSuccess = false;
            // The uId comes from the caller rather than being generated here, and the parameter
            // names must stay in step with the CashierAuth properties bound below.
            string sql = "INSERT INTO cashierAuth (uId, userId, cashierUId, authUId, enable, createdDatetime, updatedDatetime)" +
                "VALUES (@uId, @userId, @cashierUId, @authUId, @enable, @createdDatetime, @updatedDatetime)";

            try
            {
                // The connection lives only for this call and is disposed by the using block, so
                // nothing stays open between calls.
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    // Success means at least one row was affected; for this insert that is the
                    // single new row.
                    isExcuteSuccess = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@uId", cashierAuth.UId),
                        new SQLiteParameter("@userId", cashierAuth.UserId),
                        new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
                        new SQLiteParameter("@authUId", cashierAuth.AuthUId),
                        new SQLiteParameter("@enable", cashierAuth.Enable),
                        new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime)
                        ) > 0;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so callers still see the failure rather
                // than a false return value.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isExcuteSuccess;
        }

        /// <summary>
        /// 增加收银员权限表数据列表
        /// </summary>
        public bool AddCashierAuthList(List<CashierAuth> cashierAuthList)
        {
            bool isExcuteSuccess = false;
            string sql = "INSERT INTO cashierAuth (uId, userId, cashierUId, authUId, enable, createdDatetime, updatedDatetime)" +
                "VALUES (@uId, @userId, @cashierUId, @authUId, @enable, @createdDatetime, @updatedDatetime)";

            try
            {
                // All inserts share one unit of work: ExecuteCommand queues each row and nothing
                // is committed until SaveChanges, so the list is written as one batch.
                using (ISqliteUnitOfWork connUtil = DBConnectionFactory.CreateUintOfWork(Databases.ObneToDatabase))
                {
                    // An empty list still reaches SaveChanges with no commands queued, and the
                    // result is whatever SaveChanges reports then; a null list throws here and
                    // goes through the log-and-rethrow path.
                    foreach (var item in cashierAuthList)
                    {
                        connUtil.ExecuteCommand(sql,
                          new SQLiteParameter("@uId", item.UId),
                          new SQLiteParameter("@userId", item.UserId),
                          new SQLiteParameter("@cashierUId", item.CashierUId),
                          new SQLiteParameter("@authUId", item.AuthUId),
                          new SQLiteParameter("@enable", item.Enable),
                          new SQLiteParameter("@createdDatetime", item.CreatedDatetime),
                          new SQLiteParameter("@updatedDatetime", item.UpdatedDatetime)
                          );
                    }
                    // The result comes only from SaveChanges; per-statement row counts are not
                    // checked.
                    isExcuteSuccess = connUtil.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isExcuteSuccess;
        }

        /// <summary>
        /// 删除一条收银员的权限表
        /// </summary>
        public bool DeleteCashierAuth(CashierAuth cashierAuth)
        {
            // A null entity returns false without touching the database, while the other write
            // methods would throw on null.
            if (cashierAuth == null)
                return false;

            // Only the primary UId is used; the entity's other fields play no part in choosing the
            // row.
            return DeleteCashierAuthByUId(cashierAuth.UId);
        }

        /// <summary>
        /// 通过UId删除一条收银员的权限表
        /// </summary>
        public bool DeleteCashierAuthByUId(long uId)
        {
            bool isExcuteSuccess = false;
            // Returns false when no row has that UId, since zero rows are affected.
            string sql = "DELETE from cashierAuth WHERE UId = @UId";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    isExcuteSuccess = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@uId", uId)
                     ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isExcuteSuccess;
        }

        /// <summary>
        /// Removes every permission row of one cashier. It returns false when the cashier had no
        /// rows. It does not touch the static cache, so GetAuthByCashierId for the same cashier
        /// keeps serving cached rows until a refresh.
        /// </summary>
        public bool DeleteAuthByCashierId(long cashierId)
        {
            bool isExcuteSuccess = false;
            string sql = "DELETE FROM cashierAuth WHERE cashierUId = @CashierUId";
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    isExcuteSuccess = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@CashierUId", cashierId)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isExcuteSuccess;
        }

        /// <summary>
        /// 获取所有收银员的权限表
        /// </summary>
        public IEnumerable<CashierAuth> GetAllCashierAuthes()
        {
            // Returns every row whatever its enable value, unlike the pager, which filters.
            string sql = "SELECT * FROM cashierAuth";
            DataTable dt;
            IEnumerable<CashierAuth> cashierAuthList;

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    dt = conn.GetDataTable(sql);
                }

                // The DataTable is already filled, so mapping after the connection is disposed
                // needs no open connection. The same column-to-property mapping is repeated in
                // four methods, so a column change must update each one.
                cashierAuthList = dt.ToObjects<CashierAuth>(row => new CashierAuth()
                {
                    AuthUId = row.GetValue<long>("authUId"),
                    CashierUId = row.GetValue<long>("cashierUId"),
                    CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
                    Enable = row.GetValue<long>("enable"),
                    UId = row.GetValue<long>("uId"),
                    UserId = row.GetValue<long>("userId"),
                    UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime")
                });

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return cashierAuthList;
        }

        /// <summary>
        /// 获取收银员权限表分页显示数据
        /// </summary>
        public IEnumerable<CashierAuth> GetCashierAuthListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            // The count and page queries share the same filter, so recordCount matches the rows
            // the pages can show. Rows whose enable is NULL or equal to the bound value 1 are
            // included; a row with enable 0 is not.
            string commandText1 = "SELECT COUNT(*) FROM cashierAuth WHERE enable IS NULL or enable == @enable";
            // Ordering by uId gives a stable order, so successive pages neither overlap nor skip
            // rows.
            string commandText2 = "SELECT * FROM cashierAuth WHERE enable IS NULL OR enable == @enable ORDER BY uId";

            DataTable dt;

            // There is no try/catch here, so a failure propagates without being logged by this
            // method.
            using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
            {
                // recordCount receives the total from the count query, independent of the page
                // asked for; with 45 matching rows it is 45 for any pageIndex.
                dt = conn.GetPageDatas(commandText2, commandText1, pageIndex, pageSize, out recordCount, new SQLiteParameter("enable", 1));
            }

            IEnumerable<CashierAuth> result = dt.ToObjects<CashierAuth>(row => new CashierAuth()
            {
                AuthUId = row.GetValue<long>("authUId"),
                CashierUId = row.GetValue<long>("cashierUId"),
                CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
                Enable = row.GetValue<long>("enable"),
                UId = row.GetValue<long>("uId"),
                UserId = row.GetValue<long>("userId"),
                UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime")
            });
            return result;
        }

        /// <summary>
        /// 通过权限UId获取一条收银员权限表数据
        /// </summary>
        public CashierAuth GetCashierAuthByUId(long uId)
        {
            // UId is the key that delete and modify also use, so at most one matching row is
            // expected.
            string sql = "SELECT * FROM cashierAuth WHERE UId = @UId";

            DataTable dt;
            CashierAuth CashierAuthData;

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    dt = conn.GetDataTable(sql,
                        new SQLiteParameter("@UId", uId)
                        );
                }

                // Only the first row of the result is mapped into the returned entity.
                CashierAuthData = dt.FirstOrDefault(row => new CashierAuth()
                    {
                        AuthUId = row.GetValue<long>("authUId"),
                        CashierUId = row.GetValue<long>("cashierUId"),
                        CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
                        Enable = row.GetValue<long>("enable"),
                        UId = row.GetValue<long>("uId"),
                        UserId = row.GetValue<long>("userId"),
                        UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime")
                    });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return CashierAuthData;
        }

        /// <summary>
        /// 修改一条收银员权限表数据
        /// </summary>
        public bool ModifyCashierAuth(CashierAuth cashierAuth)
        {
            bool isExcuteSuccess = false;
            // Every column except uId is overwritten, including createdDatetime, so the caller
            // must pass the stored creation time to keep it.
            string sql = "UPDATE cashierAuth SET userId = @userId, cashierUId = @cashierUId, authUId = @authUId," +
            " enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    // Returns false when no row has the given uId; the update never inserts a
                    // missing row.
                    isExcuteSuccess = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@uId", cashierAuth.UId),
                        new SQLiteParameter("@userId", cashierAuth.UserId),
                        new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
                        new SQLiteParameter("@authUId", cashierAuth.AuthUId),
                        new SQLiteParameter("@enable", cashierAuth.Enable),
                        new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime)
                     ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isExcuteSuccess;
        }

        /// <summary>
        /// 修改多条收银员权限表数据
        /// </summary>
        public bool ModifyCashierAuths(List<CashierAuth> cashierAuthList)
        {
            bool isExcuteSuccess = false;

            string sql = "UPDATE cashierAuth SET userId = @userId, cashierUId = @cashierUId, authUId = @authUId," +
            " enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            try
            {
                // Works like AddCashierAuthList: an item whose uId matches no row changes nothing,
                // but it does not stop the rest of the batch.
                using (ISqliteUnitOfWork connUtil = DBConnectionFactory.CreateUintOfWork(Databases.ObneToDatabase))
                {
                    foreach (var item in cashierAuthList)
                    {
                        connUtil.ExecuteCommand(sql,
                          new SQLiteParameter("@uId", item.UId),
                          new SQLiteParameter("@userId", item.UserId),
                          new SQLiteParameter("@cashierUId", item.CashierUId),
                          new SQLiteParameter("@authUId", item.AuthUId),
                          new SQLiteParameter("@enable", item.Enable),
                          new SQLiteParameter("@createdDatetime", item.CreatedDatetime),
                          new SQLiteParameter("@updatedDatetime", item.UpdatedDatetime)
                          );
                    }
                    isExcuteSuccess = connUtil.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isExcuteSuccess;
        }

        #endregion

        /// <summary>
        /// Guards both caches and CacheCashierId together, so when either is read under the lock
        /// the id always describes the dictionary beside it.
        /// </summary>
        private static object syncState = new object();

        /// <summary>
        /// Holds the id of the cashier whose rows are in caches. It starts at 0, so the first
        /// request for any nonzero id triggers a load. A request for id 0 before any load returns
        /// the initial empty dictionary without a query.
        /// </summary>
        private static long CacheCashierId { get; set; }
        #region 缓存
        /// <summary>
        /// Static, so one cache is shared by all instances; keys are AuthUId values.
        /// </summary>
        private static Dictionary<long, CashierAuth> caches = new Dictionary<long, CashierAuth>();
        /// <summary>
        /// 从缓存或者数据库中取得收银员权限数据
        /// </summary>
        public Dictionary<long, CashierAuth> GetAuthByCashierId(long cashierId)
        {
            // Returns the shared dictionary itself, not a copy. A later reload assigns a new
            // dictionary, so a reference taken earlier keeps the old rows.
            return InnerRefreshCache(cashierId);
        }
        /// <summary>
        /// 缓存更新
        /// </summary>
        public void RefreshCache(long cashierId)
        {
            // Reloads unconditionally, even when the same cashier is already cached.
            lock (syncState)
            {
                // The database read runs inside the lock, so other callers wait for it. If it
                // throws, caches and CacheCashierId keep their old values because neither
                // assignment ran.
                caches = GetAuthByCashierIdFromDb(cashierId);
                CacheCashierId = cashierId;
            }
        }
        /// <summary>
        /// 缓存更新
        /// </summary>
        private Dictionary<long, CashierAuth> InnerRefreshCache(long cashierId)
        {
            lock (syncState)
            {
                // The cache holds one cashier at a time. Rows are reloaded only when a different
                // cashier id is asked for, so changes written for the same cashier stay unseen
                // until RefreshCache is called or CacheCashierId is reset.
                if (CacheCashierId != cashierId)
                {
                    // The dictionary is assigned before the id, so if the load throws the id is
                    // unchanged and the next call tries again.
                    caches = GetAuthByCashierIdFromDb(cashierId);
                    CacheCashierId = cashierId;
                }
                return caches;
            }
        }
        /// <summary>
        /// 从数据库中获取收银员的权限数据
        /// </summary>
        public Dictionary<long, CashierAuth> GetAuthByCashierIdFromDb(long cashierId)
        {
            var dic = new Dictionary<long, CashierAuth>();

            // Rows come newest updatedDatetime first, so the de-duplication below keeps the most
            // recent row for each AuthUId.
            string sql = "SELECT * FROM cashierAuth WHERE cashierUId = @CashierUId ORDER BY updatedDatetime DESC";
            DataTable dt;

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    dt = conn.GetDataTable(sql,
                        new SQLiteParameter("@CashierUId", cashierId)
                     );
                }

                var result = dt.ToObjects<CashierAuth>(row => new CashierAuth()
                {
                    AuthUId = row.GetValue<long>("authUId"),
                    CashierUId = row.GetValue<long>("cashierUId"),
                    CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
                    Enable = row.GetValue<long>("enable"),
                    UId = row.GetValue<long>("uId"),
                    UserId = row.GetValue<long>("userId"),
                    UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime")
                });

                if (result != null && result.Any())
                {
                    foreach (var item in result)
                    {
                        // Example: two rows share AuthUId 7, with row A updated later than row B.
                        // A comes first and is added, then B is skipped. No rows gives an empty
                        // dictionary, not null.
                        if (!dic.ContainsKey(item.AuthUId))
                            dic.Add(item.AuthUId, item);
                    }
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员权限时失败：" + ex.ToString());
                throw ex;
            }
            return dic;
        }

        /// <summary>
        /// 从数据库中获取收银员商品分类权限
        /// </summary>
        public IEnumerable<long> GetCashierProductAuth(long cashierId)
        {
            IEnumerable<long> categoryUids;
            // Reads a separate table and is not cached, so every call queries the database.
            string sql = "SELECT * FROM cashierProductAuth WHERE cashierUid = @CashierUId";

            DataTable dt;

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.ObneToDatabase))
                {
                    dt = conn.GetDataTable(sql,
                        new SQLiteParameter("@CashierUId", cashierId)
                     );
                }

                // Only the categoryUid column is kept, one id per row, so duplicate rows give
                // duplicate ids.
                categoryUids = dt.ToObjects<long>(row => row.GetValue<long>("categoryUid"));

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员商品分类权限失败：" + ex.ToString());
                throw ex;
            }
            return categoryUids;
        }
        #endregion

        public void RefreshCache(string syncEntityName)
        {
            // The id is cleared before reloading. If the reload below throws, the next
            // GetAuthByCashierId call for any nonzero cashier reloads instead of serving the old
            // rows.
            CacheCashierId = 0L;
            // The current cashier's UId is read at call time, and the cache is rebuilt for that
            // cashier.
            RefreshCache(Cashier.Current.UId);
        }
    }
}
