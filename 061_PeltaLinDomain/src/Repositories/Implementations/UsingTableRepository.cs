/*
 * Keeps the open-table rows of the POSTerminal SQLite database and one static in-memory list of
 * them in step. The list is shared by every instance through usingTablesHelper, which is built
 * with GetUsingTableFromDB as its loader. Most public writes run their SQL first. Only when that
 * reports success do they patch the cached list in place or drop it with ClearUsingTableCache. The
 * UpdateUsingTableState overloads are the exception: they patch the cache whenever the SQL call
 * doesn't throw, even if no row changed. Each private *FromDB helper opens its own connection or
 * unit of work, logs any exception and returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
	/// 开台列表加载实现
	/// </summary>
    public class UsingTableRepository : IUsingTableRepository
    {
        /// <summary>
        /// Static, so every repository instance reads and patches the same list;
        /// GetUsingTableFromDB is the loader handed to the helper.
        /// </summary>
        private static CacheHelper<List<UsingTable>> usingTablesHelper = new CacheHelper<List<UsingTable>>(GetUsingTableFromDB);


        public bool ReplaceUsingTables(IEnumerable<UsingTable> usingTables)
        {
            // A null input is refused before any SQL runs, so neither the table nor the cache
            // changes.
            if (usingTables == null)
            {
                return false;
            }

            if (ReplaceUsingTablesFromDB(usingTables))
            {
                // The whole set was rewritten, so the cache is dropped rather than patched row by
                // row.
                ClearUsingTableCache();
                return true;
            }
            return false;
        }


        public bool AddUsingTable(UsingTable usingTable)
        {
            // The cached list is fetched before the insert so the same list object can be extended
            // in place once the database accepts the row.
            List<UsingTable> usingTables = GetUsingTable();

            if (AddUsingTableFromDB(usingTable))
            {
                usingTables.Add(usingTable);
                return true;
            }

            return false;
        }




        public bool ChangeTableUId(long orignal_tableUid, long new_tableUid)
        {
            List<UsingTable> usingTables = GetUsingTable();

            if (ChangeTableUIdFromDB(orignal_tableUid, new_tableUid))
            {
                // Only the first cached entry with the old UId is renamed, while the UPDATE
                // changes every matching row.
                UsingTable changingUsingTable = usingTables?.FirstOrDefault(T => T.TableUId == orignal_tableUid);
                if (changingUsingTable != null)
                    changingUsingTable.TableUId = new_tableUid;

                return true;
            }

            return false;
        }

        public void ClearUsingTableCache()
        {
            usingTablesHelper.Clear();
        }

        public bool DeleteUsingTable(long tableUId)
        {
            //清理缓存
            ClearUsingTableCache();

            List<UsingTable> usingTables = GetUsingTable();

            if (DeleteUsingTableFromDB(tableUId))
            {
                usingTables.RemoveAll(o => o.TableUId == tableUId);
                return true;
            }
            return false;
        }

        public List<UsingTable> GetUsingTable()
        {
            return usingTablesHelper.Value;
        }

        /// <summary>
        /// On any failure the error is logged and the empty list created on the next line is
        /// returned, so callers get an empty list rather than an exception from this loader.
        /// </summary>
        private static List<UsingTable> GetUsingTableFromDB()
        {
            List<UsingTable> usingTables = new List<UsingTable>();
            string cmd = "select * from usingtable";
            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.POSTerminal))
                {
                    dt = conn.GetDataTable(cmd);
                }

                // The second argument of each GetValue call is the fallback for that column: 0 for
                // numbers, null for text and default(DateTime) for the start time.
                usingTables = (from row in dt.ToObjects<UsingTable>((row) => new UsingTable
                {
                    Id = row.GetValue("id", 0L),
                    TableUId = row.GetValue("tableUId", 0L),        // 表UID为long型
                    PeopelMeals = row.GetValue("peopelMeals", 0),
                    TableState = row.GetValue("tableState", 0),
                    Remark = row.GetValue("remark", (string)null),
                    StartTime = row.GetValue("starttime", default(DateTime)),
                    GuiderListStr = row.GetValue("GuiderListStr", (string)null)
                }, true) select row).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取开台数据失败：" + ex.ToString());
            }

            return usingTables as List<UsingTable>;
        }

        private bool ReplaceUsingTablesFromDB(IEnumerable<UsingTable> usingTables)
        {
            bool isSucceed = false;

            // REPLACE INTO inserts the row or, when it clashes with an existing key, replaces that
            // row, so each item acts as an upsert.
            string cmd = @"REPLACE INTO usingTable(id, tableUId, peopelMeals, starttime, remark,tableState,GuiderListStr) VALUES(@id, @tableUId, @peopelMeals, @starttime, @remark,@tableState,@GuiderListStr)";

            // Builds the cleanup statement from the numeric ids, e.g. ids 3 and 5 give "delete
            // from usingTable where id not in (3,5)", removing rows absent from the new set. With
            // no items the list is empty; SQLite accepts "not in ()" and it matches every row, so
            // the table is emptied.
            string deleteCmd = "delete from usingTable where id not in (" + string.Join(",", usingTables.Select(o => o.Id.ToString()).ToArray()) + ")";
            try
            {
                using (ISqliteUnitOfWork unitOfWork = Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.POSTerminal))
                {

                    // All upserts and the cleanup delete go through one unit of work, so they
                    // succeed or fail together.
                    foreach (UsingTable usingTable in usingTables)
                    {

                        unitOfWork.ExecuteCommand(cmd,
                            new SQLiteParameter("@id", usingTable.Id),
                            new SQLiteParameter("@tableUId", usingTable.TableUId),
                            new SQLiteParameter("@peopelMeals", usingTable.PeopelMeals),
                            new SQLiteParameter("@starttime", usingTable.StartTime),//需要作桌位编码变化，不需要修改默认保留开台时间为当前时间
                            new SQLiteParameter("@remark", usingTable.Remark),
                            new SQLiteParameter("@tableState", usingTable.TableState),
                            new SQLiteParameter("@GuiderListStr", usingTable.GuiderListStr));
                    }

                    unitOfWork.ExecuteCommand(deleteCmd);
                    // The commit result of SaveChanges is the only success signal; an exception
                    // before it leaves isSucceed false.
                    isSucceed = (unitOfWork as IUnitOfWork).SaveChanges();
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新开台信息出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新开台信息出错（Ex）：" + ex.ToString());
            }
            return isSucceed;
        }

        private bool AddUsingTableFromDB(UsingTable usingTable)
        {
            bool isSucceed = false;

            // tableState is not in the column list, so a new row gets whatever default the table
            // defines for it.
            string cmd = @"INSERT INTO usingTable(id, tableUId, peopelMeals, starttime, remark,GuiderListStr) VALUES(@id, @tableUId, @peopelMeals, @starttime, @remark,@GuiderListStr)";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.POSTerminal))
                {
                    // Success means at least one row was inserted. A failure such as a key clash
                    // is logged and yields false.
                    isSucceed = conn.ExecuteNonQuery(cmd,
                        new SQLiteParameter("@id", usingTable.Id),
                        new SQLiteParameter("@tableUId", usingTable.TableUId),
                        new SQLiteParameter("@peopelMeals", usingTable.PeopelMeals),
                        new SQLiteParameter("@starttime", usingTable.StartTime),  //需要作桌位编码变化，不需要修改默认保留开台时间为当前时间
                        new SQLiteParameter("@remark", usingTable.Remark),
                        new SQLiteParameter("@GuiderListStr", usingTable.GuiderListStr)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("开台出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("开台出错（Ex）：" + ex.ToString());
            }

            return isSucceed;
        }

        private bool ChangeTableUIdFromDB(long orignal_tableUid, long new_tableUid)
        {
            bool isSucceed = false;

            // Moves every row carrying the old table UId to the new one; success needs at least
            // one changed row.
            string cmd = @"update usingTable set tableUId = @NewTableUId where tableUId = @tableUId";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.POSTerminal))
                {
                    isSucceed = conn.ExecuteNonQuery(cmd,
                        new SQLiteParameter("@tableUId", orignal_tableUid),
                        new SQLiteParameter("@NewTableUId", new_tableUid)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("换台出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("换台出错(Ex)：" + ex.ToString());
            }

            return isSucceed;
        }

        /// <summary>
        /// Without a unit of work the delete runs on its own connection and succeeds only if a row
        /// went away. With one, the command is only added to the caller's unit of work.
        /// </summary>
        private bool DeleteUsingTableFromDB(long tableUId, ISqliteUnitOfWork unitOfWork = null)
        {
            bool isSucceed = false;

            string cmd = @"delete from usingTable where tableUId = @tableUId";

            try
            {
                if (unitOfWork == null)
                {
                    using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.POSTerminal))
                    {
                        isSucceed = conn.ExecuteNonQuery(cmd,
                            new SQLiteParameter("@tableUId", tableUId)) > 0;
                    }
                }
                else
                {
                    unitOfWork.ExecuteCommand(cmd,
                        new SQLiteParameter("@tableUId", tableUId));
                    // Reports true as soon as the command runs without throwing, whether or not
                    // any row matched. The caller's commit decides the final outcome.
                    isSucceed = true;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("清台出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("清台出错(Ex)：" + ex.ToString());
            }

            return isSucceed;
        }

        /// <summary>
        /// obsolete
        /// </summary>
        /// <param name="tableUId"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        [Obsolete]
        public bool DeleteUsingTableFromDB(long tableUId, TransactionWrapper trans)
        {
            bool isSucceed = false;

            string cmd = @"delete from usingTable where tableUId = @tableUId";

            try
            {
                trans.ExecuteNonQuery(cmd, new SQLiteParameter("@tableUId", tableUId));
                isSucceed = true;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("清台出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("清台出错(Ex)：" + ex.ToString());
            }

            return isSucceed;
        }

        /// <summary>
        /// Returns true only when a row was updated. The cached entry is patched after the UPDATE
        /// even when no row matched.
        /// </summary>
        public bool UpdateUsingTableState(long tableUid, int tableState)
        {

            bool result = false;
            string cmd = "update usingTable set tableState = @tableState where tableUId = @tableUId";
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.POSTerminal))
                {
                    result = conn.ExecuteNonQuery(cmd,
                        new SQLiteParameter("@tableUId", tableUid),
                        new SQLiteParameter("@tableState", tableState)) > 0;

                    // Reading Value here goes through the shared helper, and the matching cached
                    // entry is edited in place so readers see the new state without a reload.
                    List<UsingTable> orgUsingTable = usingTablesHelper.Value;
                    if (orgUsingTable != null)
                    {
                        UsingTable targetUsingtable = orgUsingTable?.FirstOrDefault(o => o.TableUId == tableUid);
                        if (targetUsingtable != null)
                            targetUsingtable.TableState = tableState;
                    }

                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新UpdateUsingTableState出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新UpdateUsingTableState出错(Ex)：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Same update on the caller's transaction. The cached entry is changed right away, before
        /// that transaction is committed.
        /// </summary>
        public bool UpdateUsingTableState(long tableUid, int tableState, TransactionWrapper trans)
        {

            bool result = false;
            string cmd = "update usingTable set tableState = @tableState where tableUId = @tableUId";
            try
            {

                result = trans.ExecuteNonQuery(cmd,
                    new SQLiteParameter("@tableUId", tableUid),
                    new SQLiteParameter("@tableState", tableState)) > 0;

                List<UsingTable> orgUsingTable = usingTablesHelper.Value;
                if (orgUsingTable != null)
                {
                    UsingTable targetUsingtable = orgUsingTable?.FirstOrDefault(o => o.TableUId == tableUid);
                    if (targetUsingtable != null)
                        targetUsingtable.TableState = tableState;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新UpdateUsingTableState出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新UpdateUsingTableState出错(Ex)：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Empties the whole table, but only when the cached list has entries. With an empty cache
        /// it returns false without touching the database.
        /// </summary>
        public bool DeleteUsingTable()
        {
            bool result = false;
            try
            {
                //清理缓存
                if (GetUsingTable().Count > 0)
                {
                    // The cache is dropped before the delete, so a later read of Value goes
                    // through the helper again.
                    ClearUsingTableCache();
                    string cmd = @"delete from UsingTable";
                    using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.POSTerminal))
                    {
                        int count = conn.ExecuteNonQuery(cmd);
                        // The affected row count is not checked; success only means the statement
                        // ran without an exception.
                        result = true;
                    }
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除UsingTable出错(Ex)：" + ex.ToString());
                result = false;
            }
            return result;
        }
    }
}
