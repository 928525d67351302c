/*
 * Stores print task history in the SQLite PeltaLinData database and reads it back. Tasks go in the
 * PrintHistory table and KDS sends in the kdshistory table. Each method opens its own connection
 * from DBConnectionFactory inside a using block, runs one or two statements and maps the DataTable
 * rows back into PrintTask or KdsHistory objects, with print documents kept as JSON text. Saving
 * goes through AddPrintTask's REPLACE statement, and UpdatePrintTask reuses it before publishing a
 * bus message for errored tasks. The read methods filter by time, state and action; one of them
 * merges KDS rows into a shared page. The maintenance methods count, re-mark or purge rows in both
 * tables. Errors are logged and turned into false, empty results or zero counts rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Newtonsoft.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.Infrastructure;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Holds no fields, so no state is shared between calls. Every method gets a fresh connection,
    /// and the class serves both repository interfaces with the same two tables.
    /// </summary>
    public class PrintHistoryRepository : IPrintHistoryRepository, IPrintTaskRepository
    {

        /// <summary>
        /// Writes the whole task as one row and returns true when SQLite reports at least one
        /// affected row. Any exception is swallowed and logged, and the caller sees false.
        /// </summary>
        public bool AddPrintTask(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask printTask)
        {
            try
            {
                // REPLACE INTO is SQLite's INSERT OR REPLACE. If the new row clashes with an
                // existing row on a unique constraint, the old row is deleted and the new one
                // inserted, which is what lets UpdatePrintTask reuse this method. Only these nine
                // columns are written; any other column of the replaced row is not carried over.
                var insertSql = $@"Replace INTO PrintHistory (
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

                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // Enum values are stored as their integer codes, both document fields are
                    // serialized to JSON text, and the result messages are joined with ';' into
                    // the message column. string.Join throws on a null PrintResultMsgs, and that
                    // ends in the catch below with false.
                    var result = dbThreadConnection.ExecuteNonQuery(insertSql.ToString(), new[]
                                       {
                                           new SQLiteParameter($"@id", printTask.Id),
                                           new SQLiteParameter($"@PrintAction", (int) printTask.PrintAction),
                                           new SQLiteParameter($"@PrintDocument", JsonHelper.ToJson(printTask.PrintDocument)),
                                           new SQLiteParameter($"@PrintDocuments", JsonHelper.ToJson(printTask.PrintDocuments)),
                                           new SQLiteParameter($"@RetryTimes", printTask.RetryTimes),
                                           new SQLiteParameter($"@State", (int)printTask.State),
                                           new SQLiteParameter($"@AddQueueTime", printTask.AddQueueTime),
                                           new SQLiteParameter($"@PrintAdapterId", printTask.PrintAdapterId),
                                           new SQLiteParameter($"@message", string.Join(";", printTask.PrintResultMsgs)),
                                       });

                    // For a REPLACE, SQLite may count the deleted row too, so the number can
                    // exceed 1. Only the sign of the result matters here.
                    return result > 0;
                }
            }
            catch (Exception e)
            {
                // ErrorAsync is called without waiting for it, so logging does not delay the false
                // return.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Saves through the same REPLACE as an add, so it also works for a task that was never
        /// stored. A task in the Error state is announced on the message bus even when the save
        /// itself failed, and the return value reflects only the save.
        /// </summary>
        public bool UpdatePrintTask(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask printTask)
        {
            var result= AddPrintTask(printTask);
            if (printTask.State == PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Error)
            {
                MessageBus.Pub(MessageBusType.PrintError, printTask);
            }
            return result;
        }

        /// <summary>
        /// Returns the 50 most recently queued tasks whatever their state or action, newest first,
        /// or an empty array after a logged failure.
        /// </summary>
        public IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask> GetTasks()
        {
            try
            {
                var selectSql = $"select * from PrintHistory Order by AddQueueTime desc limit 50";

                DataTable dataTable;

                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    dataTable = dbThreadConnection.GetDataTable(selectSql);
                }

                // PrintDataSource is not stored, so rebuilt tasks always carry null there. Both
                // document fields are deserialized from the JSON written by AddPrintTask.
                return dataTable.ToObjects(row =>
                {
                    var printTask = new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask
                    {
                        AddQueueTime = row.GetValue<DateTime>("AddQueueTime"),
                        Id = row.GetValue<string>("id"),
                        PrintAction = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction>("PrintAction"),
                        PrintDataSource = null,
                        PrintDocument = JsonHelper.ToObject<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>(row.GetValue<string>("PrintDocument")),
                        PrintDocuments = JsonHelper.ToObject<IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>>(row.GetValue<string>("PrintDocuments")),
                        RetryTimes = row.GetValue<int>("RetryTimes"),
                        State = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState>("State"),
                        PrintResultMsg =row.GetValue<string>("PrintResultMsg"),
                        PrintAdapterId=row.GetValue<string>("PrintAdapterId"),

                    };
                    // The message column holds the ';'-joined messages written by AddPrintTask. An
                    // empty or null value leaves the task's messages untouched.
                    var message = row.GetValue<string>("message");
                    if (!string.IsNullOrEmpty(message))
                        printTask.AssiginPrintResultMsg(message);
                    return printTask;
                });
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask[0];
            }
        }
        /// <summary>
        /// Builds one page that mixes print tasks and KDS sends. A print entry has its task as Key
        /// and a null Value; a KDS entry has a null Key and its KdsHistory as Value. pageIndex
        /// counts from 1, and recordCount is the sum of both tables' matching totals.
        /// </summary>
        public IEnumerable<KeyValuePair<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask, KdsHistory>> GetTasks(int printState, int printAction, DateTime beginDate, DateTime endDate, int pageIndex, int pageSize, out int recordCount)
        {
            try
            {
                // BETWEEN includes both beginDate and endDate, and newest rows come first.
                var selectStatement = SqlStatements.Select("*")
                                   .From("PrintHistory a")
                                   .Where("AddQueueTime between @beginDate AND @endDate")
                                   .OrderBy("AddQueueTime", false);
                // A printAction of 0 or less applies no action filter to print rows.
                if (printAction > 0)
                {
                    selectStatement = selectStatement.Where("PrintAction = @printAction");
                }
                // A negative printState means no state filter, but rows with State 7 are still
                // left out. Any value of 0 or more must match exactly.
                if (printState >= 0)
                {
                    selectStatement = selectStatement.Where("State = @printState");
                }
                else
                    selectStatement = selectStatement.Where("State<>7");
                SelectStatement selectKdsSelectStatement = null;
                // KDS rows join the result only when printAction is 0 or 3. For any other action
                // only print rows are listed.
                if (printAction == 0 || printAction == 3)// kds任务
                {
                    // The KDS window is half-open: a row stamped exactly at endDate is excluded
                    // here, while a print row at that instant is included by BETWEEN.
                    selectKdsSelectStatement = SqlStatements.Select("b.*")
                    .From("KdsHistory b")
                    .Where("(b.createTime >= @beginDate AND b.createTime < @endDate)")
                    .OrderBy("b.createTime", false);
                    // With a negative printState no KDS status filter is added, and no
                    // State-7-style exclusion applies to KDS rows either.
                    if (printState >= 0)
                    {
                        selectKdsSelectStatement = selectKdsSelectStatement.Where("( b.status= @kdsState )");
                    }
                }

                DataTable dtPrintData = null;
                DataTable dtKdsData = null;
                int count = 0;
                int kdsCount = 0;
                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // Page 1 with size pageIndex * pageSize fetches every print row up to the end
                    // of the requested page. For example, pageIndex 3 and pageSize 10 asks for the
                    // newest 30.
                    dtPrintData = dbThreadConnection.GetPageDatas(selectStatement, 1, pageIndex * pageSize, out count,
                                        new SQLiteParameter("@printAction", printAction),
                                        new SQLiteParameter("@printState", printState),
                                        new SQLiteParameter("@beginDate", beginDate),
                                        new SQLiteParameter("@endDate", endDate));
                    // printState is cast to PrintState and mapped by name to a KDS status. The
                    // parameter is bound even when the status filter was not added; in that case a
                    // negative printState simply maps to the default status and is never used.
                    if (selectKdsSelectStatement != null)
                    {
                        // Like the print table, the KDS table gives its rows up to the end of the
                        // page, so the page cut below from the merged ordering misses none.
                        dtKdsData = dbThreadConnection.GetPageDatas(selectKdsSelectStatement, 1, pageIndex * pageSize, out kdsCount,
                                                               new SQLiteParameter("@printAction", printAction),
                                                               new SQLiteParameter("@kdsState", (int)ConvertKdsState((PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState)printState)),
                                                               new SQLiteParameter("@beginDate", beginDate),
                                                               new SQLiteParameter("@endDate", endDate));
                    }
                }
                // Both totals come from the full filtered counts, not from the rows fetched. If
                // the KDS query did not run, kdsCount stays 0.
                recordCount = count + kdsCount;
                List<KeyValuePair<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask, KdsHistory>> listRet = new List<KeyValuePair<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask, KdsHistory>>();
                // KDS entries carry no PrintTask, and deviceId may be null in the table.
                if (dtKdsData != null)
                    listRet.AddRange(dtKdsData.ToObjects(row => new KeyValuePair<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask,KdsHistory>(null,
                    new KdsHistory()
                    {
                        CashierInfo= row.GetValue<string>("cashierInfo")   ,
                        Content= row.GetValue<string>("content")   ,
                        CreateTime= row.GetValue<DateTime>("createTime")   ,
                        UpdateTime= row.GetValue<DateTime>("updateTime")   ,
                        Description= row.GetValue<string>("description")   ,
                        DeviceAddress= row.GetValue<string>("deviceAddress")   ,
                        DeviceId = row.GetNullableValue<long>("deviceId"),
                        DeviceName= row.GetValue<string>("deviceName")   ,
                        ErrorMessage= row.GetValue<string>("errorMessage")   ,
                        Id= row.GetValue<string>("id"),
                        OrderSn= row.GetValue<string>("orderSn")   ,
                        ProductInfo= row.GetValue<string>("productInfo")   ,
                        Status = row.GetValue<KdsSendState>("status"),
                        TableInfo = row.GetValue<string>("tableInfo"),
                        TryCounter= row.GetValue<int>("tryCounter")
                    }
                    )));
                // Print entries built here read neither the message column nor PrintResultMsg, so
                // their result messages stay as PrintTask constructs them.
                listRet.AddRange(dtPrintData.ToObjects(row => new KeyValuePair<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask, KdsHistory>(
            new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask
            {
                AddQueueTime = row.GetValue<DateTime>("AddQueueTime"),
                Id = row.GetValue<string>("id"),
                PrintAction = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction>("PrintAction"),
                PrintDataSource = null,
                PrintDocument = JsonHelper.ToObject<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>(row.GetValue<string>("PrintDocument")),
                PrintDocuments = JsonHelper.ToObject<IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>>(row.GetValue<string>("PrintDocuments")),
                RetryTimes = row.GetValue<int>("RetryTimes"),
                State = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState>("State"),
                PrintAdapterId = row.GetValue<string>("PrintAdapterId"),
    }
    , null)
    ));
                // KDS rows come first in the list and print rows follow, each read up to the end
                // of the page, so this re-sorts the merged set by time and cuts the page from it.
                // Print rows sort by AddQueueTime and KDS rows by createTime. With pageIndex 2 and
                // pageSize 20 up to 80 rows can arrive here; rows 21 to 40 are kept. recordCount is
                // still the sum of both totals.
                return listRet.OrderByDescending(o => o.Key?.AddQueueTime??o.Value?.CreateTime).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                // On failure the out count is reset to 0, so callers never see a stale total
                // alongside the empty array.
                recordCount = 0;
                return new KeyValuePair<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask, KdsHistory>[0];
            }
        }

        /// <summary>
        /// Maps a PrintState to the KdsSendState of the same name. It is used only to turn the
        /// caller's printState filter into a kdshistory status value.
        /// </summary>
        private KdsSendState ConvertKdsState(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState printState)
        {
            switch (printState)
            {
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Unknown:return KdsSendState.Unknown;
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Cache:return KdsSendState.Cache;
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Queue:
                    return KdsSendState.Queue;
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Error:return KdsSendState.Error;
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Finish: return KdsSendState.Finish;
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.OutOfDate:
                    return KdsSendState.OutOfDate;
                case PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState.Ignore:
                    return KdsSendState.Ignore;
                // Any value without a same-named case, such as the -1 cast from a negative
                // printState, yields the enum's default value.
                default:
                    return default(KdsSendState);
            }     
        }

        /// <summary>
        /// Returns tasks queued within the inclusive [beginDate, endDate] range, newest first,
        /// capped at 1000 rows and skipping State 7. After a logged failure it returns an empty
        /// array.
        /// </summary>
        public IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask> GetTasks(DateTime beginDate, DateTime endDate)
        {
            try
            {
                var selectSql = $@"SELECT * FROM PrintHistory WHERE State<>7 AND AddQueueTime >= @beginDate AND AddQueueTime <= @endDate ORDER BY AddQueueTime DESC LIMIT 1000";

                DataTable dataTable;

                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // The dates are bound as parameters, so the comparison follows however the
                    // SQLite provider stores DateTime values in AddQueueTime.
                    dataTable = dbThreadConnection.GetDataTable(selectSql, new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate));
                }

                // Maps rows in the same way as the parameterless GetTasks, including restoring the
                // joined result messages.
                return dataTable.ToObjects(row =>
                {
                    var printTask = new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask
                    {
                        AddQueueTime = row.GetValue<DateTime>("AddQueueTime"),
                        Id = row.GetValue<string>("id"),
                        PrintAction = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction>("PrintAction"),
                        PrintDataSource = null,
                        PrintDocument = JsonHelper.ToObject<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>(row.GetValue<string>("PrintDocument")),
                        PrintDocuments = JsonHelper.ToObject<IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>>(row.GetValue<string>("PrintDocuments")),
                        RetryTimes = row.GetValue<int>("RetryTimes"),
                        State = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState>("State"),
                        PrintResultMsg = row.GetValue<string>("PrintResultMsg"),
                        PrintAdapterId = row.GetValue<string>("PrintAdapterId"),

                    };
                    var message = row.GetValue<string>("message");
                    if (!string.IsNullOrEmpty(message))
                        printTask.AssiginPrintResultMsg(message);
                    return printTask;
                });
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask[0];
            }
        }
        /// <summary>
        /// Pages print tasks only, with both date bounds inclusive and State 7 always excluded.
        /// pageNum and pageSize are passed unchanged to GetPageDatas, which also reports the total
        /// matching count through count.
        /// </summary>
        public IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask> GetTasks(
            DateTime beginDate, DateTime endDate,int state, int pageNum,int pageSize, out int count)
        {
            try
            {
                var selectSql = SqlStatements.Select("*")
                    .From("printHistory ")
                    .Where("State <> 7")
                    .Where("addQueueTime >= @beginDate")
                    .Where("addQueueTime <= @endDate")
                    .OrderBy("AddQueueTime", false);
                // Only a positive state adds a filter, so state 0 cannot be selected on its own
                // and means any state other than 7.
                if (state > 0)
                    selectSql.Where("state = @state");
                DataTable dataTable;

                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // The @state parameter is bound only on the branch where the filter condition
                    // exists, so both branches must keep the same state > 0 test.
                    if(state>0)
                    dataTable = dbThreadConnection.GetPageDatas(selectSql,pageNum,pageSize,out count, new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate), new SQLiteParameter("@state", state));
                    else
                        dataTable = dbThreadConnection.GetPageDatas(selectSql, pageNum, pageSize, out count, new SQLiteParameter("@beginDate", beginDate), new SQLiteParameter("@endDate", endDate));
                }

                // Unlike the other list reads, this mapping does not restore the message column
                // into the task.
                return dataTable.ToObjects(row => new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask
                {
                    AddQueueTime = row.GetValue<DateTime>("AddQueueTime"),
                    Id = row.GetValue<string>("id"),
                    PrintAction = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction>("PrintAction"),
                    PrintDataSource = null,
                    PrintDocument = JsonHelper.ToObject<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>(row.GetValue<string>("PrintDocument")),
                    PrintDocuments = JsonHelper.ToObject<IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>>(row.GetValue<string>("PrintDocuments")),
                    RetryTimes = row.GetValue<int>("RetryTimes"),
                    State = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState>("State"),
                    PrintAdapterId = row.GetValue<string>("PrintAdapterId"),

                });
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                count = 0;
                return new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask[0];
            }
        }
        /// <summary>
        /// Looks up a single task by id. It returns null when no row matches, but a fresh empty
        /// PrintTask when the query throws, so the two cases differ to the caller.
        /// </summary>
        public PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask GetPrintTask(string id)
        {
            try
            {
                var selectSql = $@"SELECT * FROM PrintHistory WHERE id = @id";

                DataTable dataTable;

                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    dataTable = dbThreadConnection.GetDataTable(selectSql, new SQLiteParameter("@id", id));
                }
                // Maps every matching row but keeps only the first. The message column is not
                // restored here either.
                return dataTable.ToObjects(row => new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask
                {
                    AddQueueTime = row.GetValue<DateTime>("AddQueueTime"),
                    Id = row.GetValue<string>("id"),
                    PrintAction = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction>("PrintAction"),
                    PrintDataSource = null,
                    PrintDocument = JsonHelper.ToObject<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>(row.GetValue<string>("PrintDocument")),
                    PrintDocuments = JsonHelper.ToObject<IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument>>(row.GetValue<string>("PrintDocuments")),
                    RetryTimes = row.GetValue<int>("RetryTimes"),
                    State = row.GetValue<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintState>("State"),
                    PrintAdapterId = row.GetValue<string>("PrintAdapterId"),

                }).FirstOrDefault();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask();
            }
        }

        /// <summary>
        /// Convenience overload that drops the count and answers only whether failed entries exist.
        /// </summary>
        public bool IsExistFailedPrintHistory()
        {
            int dataCount;
            return IsExistFailedPrintHistory(out dataCount);
        }

        /// <summary>
        /// Counts State 3 rows in PrintHistory plus status 3 rows in kdshistory. It returns true
        /// when the combined count is above zero, with the sum in dataCount.
        /// </summary>
        public bool IsExistFailedPrintHistory(out int dataCount)
        {
            try
            {
                var selectSql = "select count(*) from PrintHistory WHERE state = 3";
                var selectKdsSql = "select count(*) from kdshistory WHERE status = 3";// KdsSendState.Error

                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    var result = dbThreadConnection.ExecuteScalar(selectSql);
                    var kdsResult = dbThreadConnection.ExecuteScalar(selectKdsSql);
                    // If the print count comes back null, the KDS count is not added and the
                    // method reports 0 and false.
                    if (result == null)
                    {
                        dataCount = 0;
                        return false;
                    }
                    // For example, 2 failed print rows and 1 failed KDS row give dataCount 3 and
                    // true.
                    dataCount = Convert.ToInt32(result);
                    if(kdsResult!=null)
                    {
                        dataCount += Convert.ToInt32(kdsResult);
                    }
                    return dataCount > 0;
                }
            }
            catch (Exception ex)
            {
                // Logs with a fixed message and the exception, then reports 0 and false so callers
                // treat a failed check as no failures.
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在打印异常信息", ex);
                dataCount = 0;
                return false;
            }
        }

        /// <summary>
        /// Moves every State 3 row in both tables to 6 with two unconditional updates. This takes
        /// the same rows out of IsExistFailedPrintHistory's count.
        /// </summary>
        public bool IgnoreAllFailedPrintHistory()
        {
            try
            {
                var updateSql = "UPDATE PrintHistory SET state = 6 WHERE state = 3";
                var updateKdsSql = "UPDATE kdshistory SET status = 6 WHERE status = 3";
           
                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    dbThreadConnection.ExecuteNonQuery(updateSql);
                    dbThreadConnection.ExecuteNonQuery(updateKdsSql);
                }
                // Returns true whenever both statements ran, even if neither changed a row.
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("忽略所有打印失败记录", ex);
                return false;
            }
        }
        /// <summary>
        /// Deletes rows older than a date offset from today in both tables. It returns true if
        /// either delete removed at least one row.
        /// </summary>
        public bool DeletePrintHistroy(int day)
        {
            // day is formatted straight into an SQLite date modifier. For example, day -30 gives
            // DATE('now', '-30 day'), so rows queued or created before the date 30 days ago go. A
            // positive day points past today and selects every earlier row.
            string curDBDateTime = $"{day} day";
            string deleteSql = $"DELETE FROM PrintHistory WHERE AddQueueTime < DATE('now', '{curDBDateTime}')";
            string deleteKdsSql = $"DELETE FROM kdshistory WHERE createTime < DATE('now', '{curDBDateTime}')";
            bool printResult = false;
            bool kdsResult = false;
            try
            {
                using (var dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinData))
                {
                    // The print delete runs first. If the KDS delete then throws, printResult
                    // keeps its value and can still make the method return true.
                    printResult = dbThreadConnection.ExecuteNonQuery(deleteSql) > 0;
                    kdsResult = dbThreadConnection.ExecuteNonQuery(deleteKdsSql) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"DeletePrintHistroy出错！", ex);
            }
            return printResult || kdsResult;
        }

        /// <summary>
        /// Adds 1 to the network-print error counter through the data report service.
        /// </summary>
        public void ReportTaskError()
        {
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.RK_TAG_NET_PRINT_ERROR, 1);
        }

        /// <summary>
        /// Reports a task's running time only when the UploadNetPrintData user setting equals "1".
        /// Otherwise the call does nothing.
        /// </summary>
        public void ReportTaskExecuteTime(int milliseconds)
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (userConfigRepository.EqualsValue(UserConfigKeys.UploadNetPrintData, "1"))
            {
                var dataReport = ObjectsContainer.GetObject<IDataReportServices>();
                // Rounds up to whole seconds. For example, 1500 ms gives 1 and then 2, 2000 ms
                // gives exactly 2, and 0 ms gives 0.
                int seconds = milliseconds / 1000;
                if ((milliseconds % 1000) > 0)
                    seconds++;
                dataReport.ReportValue(DataReportKey.RK_TAG_NET_PRINT_EXECUTE_TIME, seconds);
            }
        }
    }
}
