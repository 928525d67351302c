/*
 * Stores and reads cashier permission rows in the SQLite table cashierAuth, and customer-display
 * binding rows in UserVipTypeTerminalDeviceBinding. Each single-row call opens its own connection
 * from DBConnectionFactory.Create, and list calls use one unit of work from CreateUintOfWork.
 * Values are bound as SQLiteParameter, and most methods log ex.ToString() and rethrow on failure.
 * Reads fill a DataTable, close the connection, and then map rows to objects. Permissions for one
 * cashier are also kept in a static, process-wide cache that InnerRefreshCache guards with
 * syncState; none of the write methods here touch that cache.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using System;
    using System.Collections.Generic;
    using PeltaLin.Infrastructure.Extensions;
    using System.Linq;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using PeltaLin.Infrastructure.Data.Sqlite;

    /// <summary>
    /// 绑定客显
    /// </summary>
    public class UserVipTypeTerminalDeviceBindingRepository : IUserVipTypeTerminalDeviceBindingRepository
    {
        /// <summary>
        /// Inserts one cashierAuth row from every property of cashierAuth, including UId, so the
        /// caller supplies the key and both timestamps. The method returns true when SQLite reports
        /// at least one affected row. A constraint violation or other database error does not
        /// return false: it surfaces as an exception after it is logged.
        /// </summary>
        public bool AddCashierAuth(CashierAuth cashierAuth)
        {
            var result = false;

            var sql = "INSERT INTO cashierAuth (uId, userId, cashierUId, authUId, enable, createdDatetime, updatedDatetime)" +
                "VALUES (@uId, @userId, @cashierUId, @authUId, @enable, @createdDatetime, @updatedDatetime)";

            try
            {
                // The connection lives only for this one statement and is disposed before the
                // boolean is returned.
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@uId", cashierAuth.UId),
                        new SQLiteParameter("@userId", cashierAuth.UserId),
                        new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
                        new SQLiteParameter("@authUId", cashierAuth.AuthUId),
                        new SQLiteParameter("@enable", cashierAuth.Enable),
                        new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime)) > 0;
                }
            }
            catch (Exception ex)
            {
                // Logging ex.ToString() keeps the stack trace and inner exceptions in the log
                // text. The exception is then rethrown, so callers still have to handle it; the
                // same pattern recurs in the methods below.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Inserts the whole list through one unit of work, using the same SQL and parameter set as
        /// AddCashierAuth. The boolean comes only from SaveChanges at the end; per-row affected
        /// counts from ExecuteCommand are not inspected.
        /// </summary>
        public bool AddCashierAuthList(List<CashierAuth> cashierAuthList)
        {
            var result = false;
            var sql = "INSERT INTO cashierAuth (uId, userId, cashierUId, authUId, enable, createdDatetime, updatedDatetime)VALUES " +
                      "(@uId, @userId, @cashierUId, @authUId, @enable, @createdDatetime, @updatedDatetime)";
            try
            {
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork())
                {
                    // A null list throws at this foreach inside the try, so it is logged and
                    // rethrown just like a database error.
                    foreach (var item in cashierAuthList)
                    {
                        unitOfWork.ExecuteCommand(sql, new SQLiteParameter("@uId", item.UId),
                                                          new SQLiteParameter("@userId", item.UserId),
                                                          new SQLiteParameter("@cashierUId", item.CashierUId),
                                                          new SQLiteParameter("@authUId", item.AuthUId),
                                                          new SQLiteParameter("@enable", item.Enable),
                                                          new SQLiteParameter("@createdDatetime", item.CreatedDatetime),
                                                          new SQLiteParameter("@updatedDatetime", item.UpdatedDatetime));
                    }

                    // Reached only if no ExecuteCommand call threw for any item, so the batch is
                    // never saved partway through the loop.
                    result = unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// A null argument returns false without opening a connection. Otherwise the row is deleted
        /// by UId alone, and every other field of the object is ignored.
        /// </summary>
        public bool DeleteCashierAuth(CashierAuth cashierAuth)
        {
            if (cashierAuth == null)
                return false;

            return DeleteCashierAuthByUId(cashierAuth.UId);
        }

        /// <summary>
        /// Returns false when no row has this UId, so deleting the same id a second time yields
        /// false rather than an error.
        /// </summary>
        public bool DeleteCashierAuthByUId(long uId)
        {
            var result = false;

            var sql = "DELETE from cashierAuth WHERE UId = @UId";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@uId", uId)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 根据收银员Id删除权限
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        public bool DeleteAuthByCashierId(long cashierId)
        {
            // Removes every permission row for the cashier, not just one, and returns true if at
            // least one row was removed. The static cache is not updated here. If this cashier is
            // the cached one, GetAuthByCashierId keeps returning the deleted entries until
            // RefreshCache(string) resets the cache or a different cashier id is loaded.
            var result = false;

            try
            {
                var sql = "DELETE FROM cashierAuth WHERE cashierUId = @CashierUId";

                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@CashierUId", cashierId)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }


        /// <summary>
        /// Loads every row with no filter, so enabled and disabled permissions come back alike. The
        /// connection is closed before mapping because the DataTable already holds all the data.
        /// </summary>
        public IEnumerable<CashierAuth> GetAllCashierAuthes()
        {
            var sql = "SELECT * FROM cashierAuth";

            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql);
                }

                // The same column-to-property mapping is repeated in four methods of this class.
                // Adding or renaming a column means editing every copy.
                return table.ToObjects(row =>
                {
                    var item = new CashierAuth();
                    item.AuthUId = row.GetValue<Int64>("authUId");
                    item.CashierUId = row.GetValue<Int64>("cashierUId");
                    item.CreatedDatetime = row.GetValue<DateTime>("createdDatetime");
                    item.Enable = row.GetValue<Int64>("enable");
                    item.UId = row.GetValue<Int64>("uId");
                    item.UserId = row.GetValue<Int64>("userId");
                    item.UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime");
                    return item;
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Returns one page of permissions whose enable column is NULL or 1; rows with any other
        /// enable value are left out of both the count query and the page query. GetPageDatas fills
        /// recordCount with the total from the count query. Ordering by uId keeps page boundaries
        /// stable between calls. This method has no catch, so its errors reach the caller without
        /// being logged.
        /// </summary>
        public IEnumerable<CashierAuth> GetCashierAuthListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            var wholeDatas = new List<CashierAuth>();

            var sqlCount = "SELECT COUNT(*) FROM cashierAuth WHERE enable IS NULL or enable == @enable";
            var sqlMain = "SELECT * FROM cashierAuth WHERE enable IS NULL OR enable == @enable ORDER BY uId";

            DataTable table;
            using (var conn = DBConnectionFactory.Create())
            {
                table = conn.GetPageDatas(sqlMain, sqlCount, pageIndex, pageSize, out recordCount, new SQLiteParameter("enable", 1));
            }

            var tempList = table.ToObjects(row =>
            {
                var item = new CashierAuth();
                item.AuthUId = row.GetValue<Int64>("authUId");
                item.CashierUId = row.GetValue<Int64>("cashierUId");
                item.CreatedDatetime = row.GetValue<DateTime>("createdDatetime");
                item.Enable = row.GetValue<Int64>("enable");
                item.UId = row.GetValue<Int64>("uId");
                item.UserId = row.GetValue<Int64>("userId");
                item.UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime");
                return item;
            });

            return tempList;
        }

        /// <summary>
        /// Looks up the permission row with this UId and maps it with the same column conversion as
        /// GetAllCashierAuthes.
        /// </summary>
        public CashierAuth GetCashierAuthByUId(long uId)
        {
            
            var sql = "SELECT * FROM cashierAuth WHERE UId = @UId";

            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@UId", uId));
                }

                return table.FirstOrDefault(row =>
                {
                    var item = new CashierAuth();
                    item.AuthUId = row.GetValue<Int64>("authUId");
                    item.CashierUId = row.GetValue<Int64>("cashierUId");
                    item.CreatedDatetime = row.GetValue<DateTime>("createdDatetime");
                    item.Enable = row.GetValue<Int64>("enable");
                    item.UId = row.GetValue<Int64>("uId");
                    item.UserId = row.GetValue<Int64>("userId");
                    item.UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime");
                    return item;
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
      
        /// <summary>
        /// Overwrites every column of the row that matches cashierAuth.UId, including
        /// createdDatetime, so the caller must pass the original creation time to keep it. Returns
        /// false when no row has that UId; no insert happens in that case.
        /// </summary>
        public bool ModifyCashierAuth(CashierAuth cashierAuth)
        {
            var result = false;

            var sql = "UPDATE cashierAuth " +
                      "SET userId = @userId, cashierUId = @cashierUId, authUId = @authUId, " +
                      "enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime " +
                      "WHERE uId = @uId";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@uId", cashierAuth.UId),
                        new SQLiteParameter("@userId", cashierAuth.UserId),
                        new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
                        new SQLiteParameter("@authUId", cashierAuth.AuthUId),
                        new SQLiteParameter("@enable", cashierAuth.Enable),
                        new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }


        /// <summary>
        /// Batch form of ModifyCashierAuth in one unit of work. An item whose UId matches no row
        /// simply updates nothing, and the returned value reflects only SaveChanges, not whether
        /// each row was found.
        /// </summary>
        public bool ModifyCashierAuths(List<CashierAuth> cashierAuthList)
        {
            var result = false;
            var sql = "UPDATE cashierAuth " +
                      "SET userId = @userId, cashierUId = @cashierUId, authUId = @authUId, " +
                      "enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime " +
                      "WHERE uId = @uId";
            try
            {
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var item in cashierAuthList)
                    {
                        unitOfWork.ExecuteCommand(sql, new SQLiteParameter("@uId", item.UId),
                                                  new SQLiteParameter("@userId", item.UserId),
                                                  new SQLiteParameter("@cashierUId", item.CashierUId),
                                                  new SQLiteParameter("@authUId", item.AuthUId),
                                                  new SQLiteParameter("@enable", item.Enable),
                                                  new SQLiteParameter("@createdDatetime", item.CreatedDatetime),
                                                  new SQLiteParameter("@updatedDatetime", item.UpdatedDatetime));
                    }

                    result = unitOfWork.SaveChanges();
                }              
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 收银员ID
        /// </summary>
        private static long CacheCashierId { get; set; }
        /// <summary>
        /// 收银员缓存权限
        /// </summary>
        private static Dictionary<long, CashierAuth> caches = new Dictionary<long, CashierAuth>();
        /// <summary>
        /// 根据收银员ID获取权限
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        public Dictionary<long, CashierAuth> GetAuthByCashierId(long cashierId)
        {
            // Returns the dictionary instance held in the static cache, not a copy. A caller that
            // adds or removes entries changes what later callers receive for the same cashier.
            return InnerRefreshCache(cashierId);
        }
        /// <summary>
        /// 刷新缓存
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        public void RefreshCache(long cashierId)
        {
            // When cashierId equals the cached id, this call does not query the database. Only a
            // different id triggers a reload. To force a reload for the same cashier, use
            // RefreshCache(string), which first resets the cached id to 0.
            InnerRefreshCache(cashierId);
        }

        /// <summary>
        /// Lock object for the two static cache members. InnerRefreshCache reads and replaces both
        /// CacheCashierId and caches only while holding it. Because these members are static, they
        /// are shared by every repository instance in the process.
        /// </summary>
        static object syncState = new object();
        /// <summary>
        /// 刷新数据缓存
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        private Dictionary<long, CashierAuth> InnerRefreshCache(long cashierId)
        {
            Dictionary<long, CashierAuth> result;
            lock (syncState)
            {
                // Only one cashier is cached at a time. Going from cashier 7 to 9 queries for 9
                // and drops 7's dictionary; going back to 7 queries again. CacheCashierId starts
                // at 0 and caches starts empty, so asking for id 0 before any load returns that
                // empty dictionary with no query.
                if (CacheCashierId != cashierId)
                {
                    // The database read runs inside the lock, so concurrent callers wait for it.
                    // If GetAuthByCashierIdFromDb throws, neither field is assigned and the
                    // previous cache stays in place.
                    caches = result = GetAuthByCashierIdFromDb(cashierId);
                    CacheCashierId = cashierId;
                }
                else
                    result = caches;
            }
            return result;
        }

        /// <summary>
        /// 根据收银员ID从数据库获取权限
        /// </summary>
        /// <param name="cashierId"></param>
        /// <returns></returns>
        public Dictionary<long, CashierAuth> GetAuthByCashierIdFromDb(long cashierId)
        {
            // Builds a map from AuthUId to the permission row for one cashier. Rows are included
            // whatever their enable value, so callers must check Enable themselves.
            Dictionary<long, CashierAuth> dictionary = new Dictionary<long, CashierAuth>();
            // Sorting newest updatedDatetime first lets the loop below keep the most recent row
            // when one authUId appears more than once.
            var sql = "SELECT * FROM cashierAuth WHERE cashierUId = @CashierUId ORDER BY updatedDatetime DESC";
            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create())
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@CashierUId", cashierId));
                }

                List<CashierAuth> authList = table.ToObjects(row =>
                {
                    var item = new CashierAuth();
                    item.AuthUId = row.GetValue<Int64>("authUId");
                    item.CashierUId = row.GetValue<Int64>("cashierUId");
                    item.CreatedDatetime = row.GetValue<DateTime>("createdDatetime");
                    item.Enable = row.GetValue<Int64>("enable");
                    item.UId = row.GetValue<Int64>("uId");
                    item.UserId = row.GetValue<Int64>("userId");
                    item.UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime");
                    return item;
                });

                // When the cashier has no rows, the empty dictionary created above is returned
                // rather than null.
                if (authList != null && authList.Any())
                {
                    foreach (var item in authList)
                    {
                        // The first row seen for each AuthUId wins. Example: rows for authUId 5
                        // updated at 10:00 and at 12:00 arrive with 12:00 first, so the 12:00 row
                        // is stored and the 10:00 row is skipped.
                        if (!dictionary.ContainsKey(item.AuthUId))
                            dictionary.Add(item.AuthUId, item);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员权限时失败：" + ex.ToString());
                throw ex;
            }
            return dictionary;
        }

        /// <summary>
        /// 刷新收银员权限缓存
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            // Setting CacheCashierId to 0 makes InnerRefreshCache see a different id, so it
            // reloads the current cashier's permissions from the database. If Cashier.Current.UId
            // is itself 0, the ids match and no reload happens.
            CacheCashierId = 0;
            RefreshCache(Cashier.Current.UId);
        }

        /// <summary>
        /// 添加绑定客显记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddUserVipTypeTerminalDeviceBinding(UserVipTypeTerminalDeviceBinding model)
        {
            // Writes one binding with SQLite REPLACE INTO. Any existing row that conflicts on a
            // primary key or unique constraint is deleted and the new row is inserted, so this
            // acts as both add and overwrite. Nothing from the replaced row is kept. Returns true
            // when at least one row is affected.
            var result = false;

            var sql = "Replace INTO UserVipTypeTerminalDeviceBinding (id, userId, vipType, key, clientDeviceNO, createdDateTime, updateTime,bindDateTime,expiredDateTime,sourceType,clientDeviceName)" +
                "VALUES (@id, @userId, @vipType, @key, @clientDeviceNO, @createdDateTime, @updateTime,@bindDateTime,@expiredDateTime,@sourceType,@clientDeviceName)";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@id", model.id),
                        new SQLiteParameter("@userId", model.userId),
                        new SQLiteParameter("@vipType", model.vipType),
                        new SQLiteParameter("@key", model.key),
                        new SQLiteParameter("@clientDeviceNO", model.clientDeviceNO),
                        new SQLiteParameter("@createdDatetime", model.createdDateTime),
                        new SQLiteParameter("@updateTime", model.updateTime),
                        new SQLiteParameter("@bindDateTime", model.bindDateTime),
                        new SQLiteParameter("@expiredDateTime", model.expiredDateTime),
                        new SQLiteParameter("@sourceType", model.sourceType),
                        new SQLiteParameter("@clientDeviceName", model.clientDeviceName)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

        public UserVipTypeTerminalDeviceBinding GetUserVipTypeTerminalDeviceBinding(string clientDeviceNO, int vipType)
        {
            // Filters on device number and vipType together. Because the query has no ORDER BY,
            // SQL does not define row order when several rows share that pair.
            var sql = "SELECT * FROM UserVipTypeTerminalDeviceBinding WHERE clientDeviceNO = @clientDeviceNO and vipType=@vipType";

            try
            {
                DataTable table;
                using (var conn = DBConnectionFactory.Create())
                {
                    var parameters = new SQLiteParameter[] {
                        new SQLiteParameter("@clientDeviceNO", clientDeviceNO),
                        new SQLiteParameter("@vipType", vipType)
                    };

                    table = conn.GetDataTable(sql, parameters);
                }

                // Row conversion is left to UserVipTypeTerminalDeviceBinding.CreateModel, unlike
                // the inline mapping used for CashierAuth, so changes to binding columns belong
                // there.
                return table.FirstOrDefault(row =>
                {
                    return UserVipTypeTerminalDeviceBinding.CreateModel(row);
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 批量替换绑定客显记录
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool ReplaceUserVipTypeTerminalDeviceBinding(List<UserVipTypeTerminalDeviceBinding> list)
        {
            // Applies the same REPLACE INTO as AddUserVipTypeTerminalDeviceBinding to every item
            // in one unit of work. Existing conflicting rows are overwritten, not reported. As in
            // the other batch methods, a null list is logged and rethrown, and the result comes
            // only from SaveChanges.
            var result = false;

            var sql = "Replace INTO UserVipTypeTerminalDeviceBinding (id, userId, vipType, key, clientDeviceNO, createdDateTime, updateTime,bindDateTime,expiredDateTime,sourceType,clientDeviceName)" +
              "VALUES (@id, @userId, @vipType, @key, @clientDeviceNO, @createdDateTime, @updateTime,@bindDateTime,@expiredDateTime,@sourceType,@clientDeviceName)";
            try
            {
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var item in list)
                    {
                        unitOfWork.ExecuteCommand(sql, new SQLiteParameter("@id", item.id),
                          new SQLiteParameter("@userId", item.userId),
                          new SQLiteParameter("@vipType", item.vipType),
                          new SQLiteParameter("@key", item.key),
                          new SQLiteParameter("@clientDeviceNO", item.clientDeviceNO),
                          new SQLiteParameter("@createdDatetime", item.createdDateTime),
                          new SQLiteParameter("@updateTime", item.updateTime),
                          new SQLiteParameter("@bindDateTime", item.bindDateTime),
                          new SQLiteParameter("@expiredDateTime", item.expiredDateTime),
                          new SQLiteParameter("@sourceType", item.sourceType),
                          new SQLiteParameter("@clientDeviceName", item.clientDeviceName));
                    }

                    // Reached only after every item has been passed to ExecuteCommand without an
                    // exception.
                    result = unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return result;
        }

    }
}
