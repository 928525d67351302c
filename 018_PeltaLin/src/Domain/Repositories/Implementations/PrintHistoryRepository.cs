/*
 * Persists print-queue tasks to the SQLite PrintHistory table and reads them back as PrintHistory
 * rows. AddPrintTask writes a whole task with REPLACE INTO, so a second call with the same Id
 * overwrites the earlier row, which is how UpdatePrintTask reuses it. GetHistory loads one row by
 * id, and QueryList builds a filtered, paged select from an optional state and optional time
 * bounds.
 */
using PeltaLin.Comm.Sqlite;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class PrintHistoryRepository : IPrintHistoryRepository, IPrintTaskRepository
    {
        /// <summary>
        /// 添加打印任务
        /// </summary>
        /// <param name="printTask"></param>
        public bool AddPrintTask(PrintTask printTask)
        {
            // Any failure while serialising or executing is logged and reported as false rather
            // than thrown, so callers must check the return value.
            try
            {
                #region 插入SQL执行
                // SQLite's REPLACE removes a row whose unique key conflicts before inserting, so
                // when Id is that key a repeat call rewrites every column, not only the changed
                // ones.
                string insertString = @"Replace INTO PrintHistory (
                             Id,
                             PrintAction,
                             PrintDocument,
                             PrintDocuments,
                             RetryTimes,
                             State,
                             AddQueueTime,
                             PrintAdapterId,
                             message
                         )
                         VALUES (
                             @id,
                             @PrintAction,
                             @PrintDocument,
                             @PrintDocuments,
                             @RetryTimes,
                             @State,
                             @AddQueueTime,
                             @PrintAdapterId,
                             @message
                         )";
                #endregion
                var db = new Dictionary<string, object>();
                #region 插入数据
                db.Add("id", printTask.Id);
                // Enums are stored as their integer values; PrintHistory reads them back as the
                // int properties printAction and state.
                db.Add("PrintAction", (int)printTask.PrintAction);
                db.Add("@PrintDocument", JsonHelper.ToJson(printTask.PrintDocument));
                db.Add("@PrintDocuments", JsonHelper.ToJson(printTask.PrintDocuments));
                db.Add("@RetryTimes", printTask.RetryTimes);
                db.Add("@State", (int)printTask.State);
                db.Add("@AddQueueTime", printTask.AddQueueTime);
                db.Add("@PrintAdapterId", printTask.PrintAdapterId);
                // Result messages are flattened into one string, e.g. ["paper out", "retried"]
                // becomes "paper out;retried", so a message that itself contains ';' cannot be
                // split back apart.
                db.Add("@message", string.Join(";", printTask.PrintResultMsgs));
                #endregion
                return SqliteHelper.ExecuteNonQuery(insertString, db) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新打印任务
        /// </summary>
        /// <param name="printTask"></param>
        public bool UpdatePrintTask(PrintTask printTask)
        {
            // Works as an upsert because AddPrintTask uses REPLACE INTO.
            return AddPrintTask(printTask);
        }

        public void ReportTaskError()
        {
        }

        public void ReportTaskExecuteTime(int milliseconds)
        {
        }
        public PrintHistory GetHistory(string id)
        {
            string sql = SqliteHelper.FormatSql("select * from printHistory where id='{0}'", id);
            return SqliteHelper.QuerySingle<PrintHistory>(sql);
        }
        public List<PrintHistory> QueryList(int? state, DateTime? startTime, DateTime? endTime, int pageNo, int pageSize)
        {
            // Page size is clamped to 10..500 and page number to at least 1, e.g. a pageSize of 5
            // becomes 10 and 1000 becomes 500.
            if (pageSize < 10)
            {
                pageSize = 10;
            }
            else if (pageSize > 500)
            {
                pageSize = 500;
            }
            if (pageNo < 1)
            {
                pageNo = 1;
            }
            // Zero-based row offset: pageNo 3 with pageSize 20 gives start 40, so the query ends
            // with "limit 40,20".
            int start = (pageNo - 1) * pageSize;
            System.Text.StringBuilder sbSql = new StringBuilder();
            // printDocument and printDocuments are not in the select list, so rows returned here
            // do not carry the documents.
            sbSql.Append("select id,printAction,retryTimes,state,addQueueTime,printAdapterId,printResultMsg,message from printHistory");
            bool hasWhere = false;
            // Emits " where " before the first condition and " and " before each later one,
            // tracked through the captured hasWhere flag.
            Action appendSignWhere = () =>
            {
                if (hasWhere)
                {
                    sbSql.Append(" and ");
                }
                else
                {
                    sbSql.Append(" where ");
                    hasWhere = true;
                }
            };
            // A null or negative state adds no filter, so e.g. -1 returns tasks in every state.
            if (state != null && state.Value >= 0)
            {
                appendSignWhere();
                sbSql.AppendFormat("state={0}", state.Value);
            }
            if (startTime != null)
            {
                appendSignWhere();
                // Both bounds are inclusive and compared as text in yyyy-MM-dd HH:mm:ss form.
                sbSql.AppendFormat("addQueueTime>='{0}'", startTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (endTime != null)
            {
                appendSignWhere();
                sbSql.AppendFormat("addQueueTime<='{0}'", endTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            sbSql.AppendFormat(" limit {0},{1}", start, pageSize);
            return SqliteHelper.QueryList<PrintHistory>(sbSql.ToString());
        }
    }
}
