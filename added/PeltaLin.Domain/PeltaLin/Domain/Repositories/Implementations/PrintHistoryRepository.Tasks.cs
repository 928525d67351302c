/*
 * Reads and maintains the print-task and KDS send history kept in the PeltaLinData database. There
 * are plain and paged list queries, a lookup by id, a merged print-and-KDS page, deletion by age,
 * and a failed-row count with a bulk ignore. Each public method opens its own connection, catches
 * any exception, logs it and returns an empty list, zero, false or an empty task instead of
 * throwing. Rows become objects through ToPrintTask and ToKdsHistory, and only QueryTasks asks
 * ToPrintTask to load result messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The task and KDS history queries of IPrintHistoryRepository, as 061's version of this
    /// repository runs them on the PrintHistory and kdshistory tables. PrintState and KdsSendState
    /// share their numbers (3 failed, 6 ignored; 7 rows are hidden from lists).
    /// </summary>
    public partial class PrintHistoryRepository
    {
        /// <summary>
        /// Unlike the dated overloads, no State filter is applied here, so the 50 newest rows of
        /// any state come back, each with its result messages.
        /// </summary>
        public IEnumerable<PrintTask> GetTasks()
        {
            return QueryTasks("select * from PrintHistory Order by AddQueueTime desc limit 50", true);
        }

        /// <summary>
        /// Both bounds are inclusive, state 7 rows are left out, and at most the 1000 newest rows
        /// are read, with result messages.
        /// </summary>
        public IEnumerable<PrintTask> GetTasks(DateTime beginDate, DateTime endDate)
        {
            return QueryTasks("SELECT * FROM PrintHistory WHERE State<>7 AND AddQueueTime >= @beginDate AND AddQueueTime <= @endDate ORDER BY AddQueueTime DESC LIMIT 1000", true,
                new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate));
        }

        /// <summary>
        /// A state of 0 or less lists every state except 7; count receives the total reported by
        /// GetPageDatas, and result messages are not loaded.
        /// </summary>
        public IEnumerable<PrintTask> GetTasks(DateTime beginDate, DateTime endDate, int state, int pageNum, int pageSize, out int count)
        {
            try
            {
                var select = SqlStatements.Select("*").From("printHistory ").Where("State <> 7")
                    .Where("addQueueTime >= @beginDate").Where("addQueueTime <= @endDate").OrderBy("AddQueueTime", false);
                var parameters = new List<SQLiteParameter> { new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate) };
                // The exact-state filter is ANDed with State <> 7, so asking for state 7 returns
                // no rows.
                if (state > 0)
                {
                    select.Where("state = @state");
                    parameters.Add(new SQLiteParameter("@state", state));
                }
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    return connection.GetPageDatas(select, pageNum, pageSize, out count, parameters.ToArray()).ToObjects(row => ToPrintTask(row, false)).ToList();
                }
            }
            catch (Exception e)
            {
                // On failure count is reset to 0 so the out value is always assigned, and an empty
                // array is returned.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                count = 0;
                return new PrintTask[0];
            }
        }

        /// <summary>
        /// Returns null when no row has the id, but a new empty PrintTask when the query throws.
        /// </summary>
        public PrintTask GetPrintTask(string id)
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    return connection.GetDataTable("SELECT * FROM PrintHistory WHERE id = @id", new SQLiteParameter("@id", id))
                        .ToObjects(row => ToPrintTask(row, false)).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new PrintTask();
            }
        }

        /// <summary>
        /// Print rows (and, for printAction 0 or 3, KDS rows) of the period: each table gives its
        /// rows up to the end of the page, merged newest first and the page cut from them;
        /// recordCount is the sum of both totals.
        /// </summary>
        public IEnumerable<KeyValuePair<PrintTask, KdsHistory>> GetTasks(int printState, int printAction, DateTime beginDate, DateTime endDate, int pageIndex, int pageSize, out int recordCount)
        {
            try
            {
                // BETWEEN includes endDate here, while the KDS filter below stops before it, so a
                // row stamped exactly at endDate is listed only on the print side.
                var select = SqlStatements.Select("*").From("PrintHistory a").Where("AddQueueTime between @beginDate AND @endDate").OrderBy("AddQueueTime", false);
                if (printAction > 0)
                {
                    select = select.Where("PrintAction = @printAction");
                }
                // printState 0 or above matches one state exactly; a negative value hides only
                // state 7 on the print side and puts no status filter on the KDS side.
                select = printState >= 0 ? select.Where("State = @printState") : select.Where("State<>7");
                var result = new List<KeyValuePair<PrintTask, KdsHistory>>();
                int count, kdsCount = 0;
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // Each table gives its newest pageIndex*pageSize rows as a single page. For
                    // pageIndex 3 and pageSize 20 that is 60 rows per table, enough because any
                    // row in the merged top 60 lies in its own table's top 60. Both parameters are
                    // always passed even when their filters are absent.
                    var printRows = connection.GetPageDatas(select, 1, pageIndex * pageSize, out count,
                        new SQLiteParameter("@printAction", printAction), new SQLiteParameter("@printState", printState),
                        new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate));
                    // KDS rows are merged in only for printAction 0 (no action filter) or 3.
                    if (printAction == 0 || printAction == 3)
                    {
                        var kdsSelect = SqlStatements.Select("b.*").From("KdsHistory b")
                            .Where("(b.createTime >= @beginDate AND b.createTime < @endDate)").OrderBy("b.createTime", false);
                        if (printState >= 0)
                        {
                            kdsSelect = kdsSelect.Where("( b.status= @kdsState )");
                        }
                        var kdsRows = connection.GetPageDatas(kdsSelect, 1, pageIndex * pageSize, out kdsCount,
                            new SQLiteParameter("@kdsState", printState), new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate));
                        // KDS rows go in with a null Key, print rows below with a null Value, so
                        // each pair carries exactly one side.
                        result.AddRange(kdsRows.ToObjects(row => new KeyValuePair<PrintTask, KdsHistory>(null, ToKdsHistory(row))));
                    }
                    result.AddRange(printRows.ToObjects(row => new KeyValuePair<PrintTask, KdsHistory>(ToPrintTask(row, false), null)));
                }
                // The total is the sum of both tables' full counts, not the length of the merged
                // list.
                recordCount = count + kdsCount;
                // Pairs sort by the print AddQueueTime or else the KDS CreateTime; for pageIndex 3
                // and pageSize 20 this skips 40 merged rows and takes the next 20.
                return result.OrderByDescending(o => o.Key?.AddQueueTime ?? o.Value?.CreateTime).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                recordCount = 0;
                return new KeyValuePair<PrintTask, KdsHistory>[0];
            }
        }

        /// <summary>
        /// Deletes print and KDS rows older than DATE('now', '{day} day'); callers pass a negative
        /// count of days.
        /// </summary>
        public bool DeletePrintHistroy(int day)
        {
            // For day -30 the modifier is "-30 day", which SQLite's DATE('now', ...) turns into
            // the UTC date 30 days back at midnight.
            var modifier = new SQLiteParameter("@modifier", $"{day} day");
            bool printResult = false, kdsResult = false;
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // The two deletes run without a transaction, so if the KDS delete throws, the
                    // print rows already removed stay removed and printResult keeps its value.
                    printResult = connection.ExecuteNonQuery("DELETE FROM PrintHistory WHERE AddQueueTime < DATE('now', @modifier)", modifier) > 0;
                    kdsResult = connection.ExecuteNonQuery("DELETE FROM kdshistory WHERE createTime < DATE('now', @modifier)", modifier) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("DeletePrintHistroy出错！", ex);
            }
            // True when either table lost at least one row; false when nothing was old enough or
            // the first delete failed.
            return printResult || kdsResult;
        }

        public bool IsExistFailedPrintHistory()
        {
            int dataCount;
            return IsExistFailedPrintHistory(out dataCount);
        }

        public bool IsExistFailedPrintHistory(out int dataCount)
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    var result = connection.ExecuteScalar("select count(*) from PrintHistory WHERE state = 3");
                    var kdsResult = connection.ExecuteScalar("select count(*) from kdshistory WHERE status = 3");
                    // With 2 failed print rows and 1 failed KDS row, dataCount is 3 and the method
                    // returns true; a null print count makes the total 0 whatever the KDS count
                    // is.
                    dataCount = result == null ? 0 : Convert.ToInt32(result) + (kdsResult == null ? 0 : Convert.ToInt32(kdsResult));
                    return dataCount > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在打印异常信息", ex);
                dataCount = 0;
                return false;
            }
        }

        public bool IgnoreAllFailedPrintHistory()
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // Every failed row in both tables moves to ignored; the updates are separate
                    // statements, so if the second throws, the print rows stay changed and false
                    // is returned.
                    connection.ExecuteNonQuery("UPDATE PrintHistory SET state = 6 WHERE state = 3");
                    connection.ExecuteNonQuery("UPDATE kdshistory SET status = 6 WHERE status = 3");
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("忽略所有打印失败记录", ex);
                return false;
            }
        }

        /// <summary>
        /// Shared by the two unpaged GetTasks overloads; the list is built inside the using block,
        /// and any error gives an empty array.
        /// </summary>
        private static IEnumerable<PrintTask> QueryTasks(string sql, bool withMessages, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    return connection.GetDataTable(sql, parameters).ToObjects(row => ToPrintTask(row, withMessages)).ToList();
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new PrintTask[0];
            }
        }

        /// <summary>
        /// Enum columns are read as their stored numbers, and the single and multiple print
        /// documents are stored as JSON text and deserialised by JsonHelper.
        /// </summary>
        private static PrintTask ToPrintTask(DataRow row, bool withMessages)
        {
            var task = new PrintTask
            {
                AddQueueTime = row.GetValue<DateTime>("AddQueueTime"),
                Id = row.GetValue<string>("id"),
                PrintAction = row.GetValue<PrintAction>("PrintAction"),
                PrintDocument = JsonHelper.ToObject<PeltalinPrintDocument>(row.GetValue<string>("PrintDocument")),
                PrintDocuments = JsonHelper.ToObject<IEnumerable<PeltalinPrintDocument>>(row.GetValue<string>("PrintDocuments")),
                RetryTimes = row.GetValue<int>("RetryTimes"),
                State = row.GetValue<PrintState>("State"),
                PrintAdapterId = row.GetValue<string>("PrintAdapterId"),
            };
            // PrintResultMsg is set first, then a non-empty message column is handed to
            // AssiginPrintResultMsg, in that order.
            if (withMessages)
            {
                task.PrintResultMsg = row.GetValue<string>("PrintResultMsg");
                var message = row.GetValue<string>("message");
                if (!string.IsNullOrEmpty(message))
                {
                    task.AssiginPrintResultMsg(message);
                }
            }
            return task;
        }

        /// <summary>
        /// deviceId is read as a nullable value, so a row without a device keeps null rather than
        /// 0.
        /// </summary>
        private static KdsHistory ToKdsHistory(DataRow row)
        {
            return new KdsHistory
            {
                CashierInfo = row.GetValue<string>("cashierInfo"),
                Content = row.GetValue<string>("content"),
                CreateTime = row.GetValue<DateTime>("createTime"),
                UpdateTime = row.GetValue<DateTime>("updateTime"),
                Description = row.GetValue<string>("description"),
                DeviceAddress = row.GetValue<string>("deviceAddress"),
                DeviceId = row.GetNullableValue<long>("deviceId"),
                DeviceName = row.GetValue<string>("deviceName"),
                ErrorMessage = row.GetValue<string>("errorMessage"),
                Id = row.GetValue<string>("id"),
                OrderSn = row.GetValue<string>("orderSn"),
                ProductInfo = row.GetValue<string>("productInfo"),
                Status = row.GetValue<KdsSendState>("status"),
                TableInfo = row.GetValue<string>("tableInfo"),
                TryCounter = row.GetValue<int>("tryCounter")
            };
        }
    }
}
