/*
 * Buffers SQL statements from the sync framework, writes them to the sync SQLite database in
 * transactional batches, and then lets table-specific handlers process the outcomes. setMapping
 * and setSyncDefinitionItem set the current context, and executeSQL tags each queued statement
 * with it and flushes once 50 are queued. SaveChanges flushes the rest and calls each table's
 * handler once. query runs immediately on its own connection.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using cn.dalrerio.peltalin.sync.subscription;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 执行SQL类
    /// </summary>
    public class SyncSQLExecutor : cn.dalrerio.peltalin.sync.subscription.SQLExecutor, IDisposable
    {
        #region 字段
        /// <summary>
        /// Guards steps and sqlResults. C# locks are reentrant, so the nested lock in
        /// SaveChanges(steps, ref results) is fine when called from executeSQL or SaveChanges().
        /// </summary>
        private readonly object asyncState = new object();
        /// <summary>
        /// executeSQL flushes when the 50th statement is queued.
        /// </summary>
        private const int MAX_STEP_NUMBER = 50;

        /// <summary>
        /// 步骤集合
        /// </summary>
        private List<SyncSQLTaskItem> steps { get; set; } = new List<SyncSQLTaskItem>();

        /// <summary>
        /// 改变记录
        /// </summary>
        private List<SyncSQLResult> sqlResults = new List<SyncSQLResult>();

        /// <summary>
        /// Copied into each queued item, so it must be set before executeSQL; a later setMapping
        /// does not affect items already queued.
        /// </summary>
        private Mapping mapping = null;
        private SyncDefinition syncDefinition = null;
        private SyncDefinitionItem syncDefinitionItem = null;

        /// <summary>
        /// SyncId 和 ID 无关
        /// </summary>
        public long syncId
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public IList<RowResult> query(string sql, IList<SQLParameter> sqlParameters)
        {
            List<RowResult> results = new System.Collections.Generic.List<RowResult>();
            try
            {
                using (var sqlConnection = DBConnectionFactory.Create(Databases.SyncDatabase))
                {
                    DataTable dataTable = sqlConnection.GetDataTable(sql, BuildParameters(sqlParameters));

                    foreach (DataRow row in dataTable.Rows)
                    {
                        RowResult rowResult = new RowResult();
                        // Each row becomes a RowResult holding its column values in column order.
                        rowResult.addValues(row.ItemArray);
                        results.Add(rowResult);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with the SQL text and swallowed, so a failed query looks the
                // same as one with no rows.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("Sync quey SQL error:" + e.ToString() + "\r\n sql:" + sql);
            }
            return results;
        }

        /// <summary>
        /// 构建参数
        /// </summary>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        protected SQLiteParameter[] BuildParameters(IEnumerable<SQLParameter> sqlParameters)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[sqlParameters.Count()];

            for (int index = 0; index < parameters.Length; index++)
            {
                // Names get an @ prefix, so a parameter named uid binds to @uid in the SQL.
                parameters[index] = new SQLiteParameter("@" + sqlParameters.ElementAt(index).name, sqlParameters.ElementAt(index).value);
            }
            return parameters;
        }

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool SaveChanges()
        {
            lock (asyncState)
            {
                // Flushes what is still queued, then starts a fresh queue so no statement is
                // written twice.
                SaveChanges(steps, ref sqlResults);
                steps = new System.Collections.Generic.List<SyncSQLTaskItem>();
            }
            // sqlResults keeps growing across flushes until Dispose, so the handlers also see
            // results from automatic flushes.
            if ((sqlResults?.Count ?? 0) > 0)
            {
                //按表统一处理
                List<string> operateTables = new List<string>();
                foreach (var item in sqlResults)
                {
                    // Runs each handler once per table: with five results for table A and two for
                    // B, each handler runs once, and each receives the whole list.
                    if (operateTables.Contains(item.TaskItem?.Mapping.tableName))
                        continue;
                    // Only PosMapping carries a handler; results with other mappings or no task
                    // item are skipped.
                    ISyncSQLResultHandler resultHandler = (item.TaskItem?.Mapping as PosMapping)?.SQLResultHandler;
                    if (resultHandler == null)
                        continue;
                    operateTables.Add(item.TaskItem?.Mapping.tableName);
                    resultHandler.Process(sqlResults);
                }
            }
            // Always true; individual failures show only in the result entries and the logs.
            return true;
        }

        /// <summary>
        /// 设置数据模型
        /// </summary>
        /// <param name="mapping"></param>
        public void setMapping(Mapping mapping)
        {
            this.mapping = mapping;
        }

        /// <summary>
        /// 设置数据定义
        /// </summary>
        /// <param name="syncDefinition"></param>
        /// <param name="syncDefinitionItem"></param>
        public void setSyncDefinitionItem(SyncDefinition syncDefinition, SyncDefinitionItem syncDefinitionItem)
        {
            this.syncDefinition = syncDefinition;
            this.syncDefinitionItem = syncDefinitionItem;
        }
        #endregion

        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        public void executeSQL(string sql, IList<SQLParameter> sqlParameters)
        {
            lock (asyncState)
            {
                //加入队列
                steps.Add(new SyncSQLTaskItem() { CommandText = sql, Parameters = BuildParameters(sqlParameters), Mapping = mapping, SyncDefinition = syncDefinition, SyncDefinitionItem = syncDefinitionItem });

                // Flushing inside the lock keeps other threads from adding to a batch while it is
                // being written.
                if (steps.Count >= MAX_STEP_NUMBER)
                {//超过最大数量 保存

                    SaveChanges(steps, ref sqlResults);

                    steps = new System.Collections.Generic.List<SyncSQLTaskItem>();
                }
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only clears the in-memory lists; nothing still queued gets written.
            steps.Clear();
            sqlResults.Clear();
        }

        #region 保存更改
        /// <summary>
        /// 保存更改
        /// </summary>
        /// <param name="steps"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool SaveChanges(IEnumerable<SyncSQLTaskItem> steps, ref List<SyncSQLResult> results)
        {
            lock (asyncState)
            {

                if (!steps.Any()) return true;

                // One thread-bound connection and one transaction cover the whole batch.
                using (var sqlConnection = DBThreadConnection.GetThreadConnection(Databases.SyncDatabase, 1000))
                {
                    using (var trans = sqlConnection.BeginTransaction())
                    {
                        foreach (var item in steps)
                        {
                            try
                            {
                                // The entry is added before the statement runs, so a failed
                                // statement still leaves an entry whose IsSuccessed this code
                                // never sets.
                                SyncSQLResult logItem = new SyncSQLResult(item);
                                results.Add(logItem);
                                var effectRows = trans.ExecuteNonQuery(item.CommandText, item.Parameters);
                                logItem.IsSuccessed = true;
                                logItem.EffectRows = effectRows;
                            }
                            catch (Exception ex)
                            {
                                // A failed statement is logged and its syncId reported, then the
                                // loop continues with the next statement.
                                LoggerFactory.GetLogger().ErrorAsync(string.Format("Sync 数据保存失败！SyncId:{0}。", this.syncId), ex);
                                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_SYNC_FAIL_DATABASE_SYNC_ID, this.syncId);//上报Sync修改数据失败的SyncId
                            }
                        }
                        // Commits even when some statements failed, so the successful ones in the
                        // batch persist.
                        trans.Commit();
                    }
                }
            }

            // Gives up the rest of the time slice after the lock has been released.
            Thread.Sleep(0);
            return true;
        }
        #endregion

    }
}
