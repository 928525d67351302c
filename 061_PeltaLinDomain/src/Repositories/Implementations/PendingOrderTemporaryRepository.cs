/*
 * Keeps a per-table scratch copy of a pending order in pendingOrderTemporary, with the order held
 * as JSON text in the detail column. Most lookups and deletes go by tableStatusUid, and
 * InsertOrUpdate uses it as its conflict column, while Update matches rows by uid. Save and
 * InsertOrUpdate take userId from SecurityContext.Account, not from the passed object. Each method
 * opens its own connection, logs exceptions and returns false, null or an empty default instead of
 * throwing, except that Update catches only SQLiteException. DeleteInvalid removes scratch rows
 * whose tableStatusUid has no row in tableStatus.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Data.SQLite;
    using Newtonsoft.Json;
    using Objects;
    using Infrastructure.Extensions;
    using Infrastructure.Data;
    using Infrastructure.Data.Log;
    using Infrastructure.Data.SqlBuilder;
    using Infrastructure.Data.SqlBuilder.Renderers;

    public partial class PendingOrderTemporaryRepository : IPendingOrderTemporaryRepository
    {
        /// <summary>
        /// 保存挂单暂存数据
        /// </summary>
        /// <param name="pendingOrderTemporary">挂单暂存数据</param>
        /// <returns>成功true,失败false</returns>
        public bool Save(PendingOrderTemporary pendingOrderTemporary)
        {
            // A null argument returns false without touching the database.
            if (pendingOrderTemporary == null) return false;
            bool result = false;
            // A plain INSERT: if the new row breaks a unique constraint on the table, the error is
            // caught below and the method returns false.
            var sql = @"INSERT INTO pendingOrderTemporary (uid, userId, tableStatusUid, detail, createdDateTime, updatedDateTime) 
                        VALUES (@uid, @userId, @tableStatusUid, @detail, @createdDateTime, @updatedDateTime)";
            try
            {
                using (var connnection = DBConnectionFactory.Create())
                {
                    // The stored userId is the current account's UserId, so the same object saved
                    // under different logins records different users; if reading it throws, the
                    // catch below turns that into false.
                    result = connnection.ExecuteNonQuery(sql, new[] {
                        new SQLiteParameter("@uid", pendingOrderTemporary.Uid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@tableStatusUid", pendingOrderTemporary.TableStatusUid),
                        new SQLiteParameter("@detail", pendingOrderTemporary.Detail),
                        new SQLiteParameter("@createdDateTime", pendingOrderTemporary.CreatedDateTime),
                        new SQLiteParameter("@updatedDateTime", pendingOrderTemporary.UpdatedDateTime),
                    }) > 0;
                }
            }
            catch (Exception e)
            {
                // Any failure, whether from the connection, the account lookup or the insert, is
                // logged and leaves result false.
                LoggerFactory.GetLogger().ErrorAsync("新增挂单暂存数据时出错", e);
            }
            return result;
        }

        /// <summary>
        /// 更新挂单暂存数据
        /// </summary>
        /// <param name="pendingOrderTemporary">挂单暂存数据</param>
        /// <returns>成功true,失败false</returns>
        public bool Update(PendingOrderTemporary pendingOrderTemporary)
        {
            if (pendingOrderTemporary == null) return false;
            bool result = false;
            // Matches by uid and changes only detail and updatedDateTime; tableStatusUid, userId
            // and createdDateTime keep their stored values.
            var sql = @"UPDATE pendingOrderTemporary SET detail = @detail, updatedDateTime=@updatedDateTime WHERE uid = @uid";

            try
            {
                // Parameter order does not matter here because each value is bound by its @name.
                SQLiteParameter[] parameters = new[] {
                        new SQLiteParameter("@detail", pendingOrderTemporary.Detail),
                        new SQLiteParameter("@updatedDateTime", pendingOrderTemporary.UpdatedDateTime),
                        new SQLiteParameter("@uid", pendingOrderTemporary.Uid),
                    };
                using (var connnection = DBConnectionFactory.Create())
                {
                    // False when no row has this uid, as well as when the statement fails.
                    result = connnection.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException e)
            {
                // Only SQLiteException is caught here; any other exception type leaves the method
                // and reaches the caller.
                LoggerFactory.GetLogger().ErrorAsync("更新挂单暂存数据时出错", e);
            }

            return result;
        }

        /// <summary>
        /// 保存挂单暂存数据
        /// </summary>
        /// <param name="pendingOrderTemporary">挂单暂存数据</param>
        /// <returns>成功true,失败false</returns>
        public bool InsertOrUpdate(PendingOrderTemporary pendingOrderTemporary)
        {
            if (pendingOrderTemporary == null) return false;
            bool result = false;
            // Given tableStatusUid as the conflict column, so saving for a table that already has
            // a scratch row targets that row rather than adding another.
            var sql = SqlStatements.InsertOrUpdate("pendingOrderTemporary")
                .Columns("uid, userId, tableStatusUid, detail, createdDateTime, updatedDateTime")
                .Values("@uid, @userId, @tableStatusUid, @detail, @createdDateTime, @updatedDateTime")
                .Conflict("tableStatusUid").ToSql();
            try
            {
                using (var connnection = DBConnectionFactory.Create())
                {
                    // Same parameter set as Save, including userId taken from the current account.
                    result = connnection.ExecuteNonQuery(sql, new[] {
                        new SQLiteParameter("@uid", pendingOrderTemporary.Uid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@tableStatusUid", pendingOrderTemporary.TableStatusUid),
                        new SQLiteParameter("@detail", pendingOrderTemporary.Detail),
                        new SQLiteParameter("@createdDateTime", pendingOrderTemporary.CreatedDateTime),
                        new SQLiteParameter("@updatedDateTime", pendingOrderTemporary.UpdatedDateTime),
                    }) > 0;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller only sees false.
                LoggerFactory.GetLogger().ErrorAsync("新增或更新挂单暂存数据时出错", e);
            }
            return result;
        }

        /// <summary>
        /// 根据tableStatusUid获取对应的挂单暂存数据
        /// </summary>
        /// <param name="tableStatusUid">餐台Uid</param>
        /// <returns>挂单暂存数据</returns>
        public PendingOrderExtend GetPendingOrderExtendFromTemporary(long tableStatusUid)
        {
            // Callers get this fresh empty object instead of null when no row exists, when detail
            // is null or empty, or when reading or parsing fails.
            var pendingOrderLiteInfo = new PendingOrderExtend();
            var sql = @"SELECT * FROM pendingOrderTemporary WHERE tableStatusUid = @tableStatusUid";
            try
            {   
                DataTable data;
                using (var connnection = DBConnectionFactory.Create())
                {
                    data = connnection.GetDataTable(sql, new[] { new SQLiteParameter("@tableStatusUid", tableStatusUid) });
                    // If several rows share the tableStatusUid, only the first one returned is
                    // used.
                    var pendingOrderTemporary = data.ToObjects<PendingOrderTemporary>().FirstOrDefault();
                    if (pendingOrderTemporary != null && !string.IsNullOrEmpty(pendingOrderTemporary.Detail))
                    {
                        // detail is parsed as JSON into a PendingOrderExtend; a parse error is
                        // caught below and the empty default is returned instead.
                        pendingOrderLiteInfo = Infrastructure.Data.JsonHelper.ToObject<PendingOrderExtend>(pendingOrderTemporary.Detail);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取挂单数据异常时出错", ex);
            }
            return pendingOrderLiteInfo;
        }

        /// <summary>
        /// 根据tableStatusUid 获取对应的挂单暂存数据
        /// </summary>
        /// <param name="tableStatusUid">餐台Uid</param>
        /// <returns>挂单暂存数据</returns>
        public PendingOrderTemporary GetPendingOrderTemporary(long tableStatusUid)
        {
            // Stays null when the table has no scratch row or when the query fails; the two cases
            // look the same to the caller.
            PendingOrderTemporary pendingOrderTemporary = null;
            var sql = @"SELECT * FROM pendingOrderTemporary WHERE tableStatusUid = @tableStatusUid";
            try
            {
                DataTable data;
                using (var connnection = DBConnectionFactory.Create())
                {
                    data = connnection.GetDataTable(sql, new[] { new SQLiteParameter("@tableStatusUid", tableStatusUid) });
                    // Maps the raw row without parsing detail, unlike
                    // GetPendingOrderExtendFromTemporary.
                    pendingOrderTemporary = data.ToObjects<PendingOrderTemporary>().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取挂单暂存数据异常时出错", ex);
            }
            return pendingOrderTemporary;
        }

        /// <summary>
        /// 根据tableStatusUid 删除挂单暂存数据
        /// </summary>
        /// <param name="tableStatusUid">餐台Uid</param>
        /// <returns>成功true,失败false</returns>
        public bool Delete(long tableStatusUid)
        {
            bool result = false;
            var sql = @"DELETE from pendingOrderTemporary WHERE tableStatusUid = @tableStatusUid";

            try
            {
                SQLiteParameter[] parameters = new[] { new SQLiteParameter("@tableStatusUid", tableStatusUid) };
                using (var connnection = DBConnectionFactory.Create())
                {
                    // False when nothing was deleted, for example when the table had no scratch
                    // row, as well as on error.
                    result = connnection.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据tableStatusUid删除挂单暂存数据时出错", ex);
            }
            return result;
        }

        /// <summary>
        /// 删除无效的挂单暂存数据
        /// </summary>
        public void DeleteInvalid()
        {
            bool result = false;
            // Deletes every scratch row whose tableStatusUid has no matching uid in tableStatus;
            // if any tableStatus.uid is NULL, NOT IN yields NULL for every row and nothing is
            // deleted.
            var sql = @"DELETE from pendingOrderTemporary WHERE tableStatusUid NOT IN (SELECT uid FROM tableStatus)";

            try
            {
                using (var connnection = DBConnectionFactory.Create())
                {
                    result = connnection.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (Exception ex)
            {
                // The method returns nothing, so a failure is visible only in the log.
                LoggerFactory.GetLogger().ErrorAsync("删除无效挂单暂存数据时出错", ex);
            }
        }
    }
}
