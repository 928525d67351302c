/*
 * Keeps application logs in the local SQLite database selected by Databases.AppLog, reached
 * through one shared AppLogRepository instance. The first read of Current checks that database
 * file and calls CreateDb when the file is missing or larger than 819200 bytes; that check runs
 * only through Current. AddInfo writes rows to InfoLog and the query methods read them back, while
 * GetUploadInfoLog and ModifyUploadInfoLogToHigh use level 4 as a mark on rows. AIScanLog rows are
 * added and pruned by age in the same database. Every method opens its own connection and disposes
 * it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Domain.Services;

//#applog在客户端进行保存app日志
namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AppLogRepository : IAppLogRepository
    {
        /// <summary>
        /// Holds the instance built on the first read of Current; it stays null until then and is
        /// never reset.
        /// </summary>
        private static AppLogRepository _appLog = null;

        /// <summary>
        /// single模式
        /// </summary>
        public static AppLogRepository Current
        {
            get 
            {
                // Creation and the file check happen together on the first read only, and later
                // reads return the stored instance without looking at the file again.
                if (_appLog == null)
                {
                    _appLog = new AppLogRepository();
                    //applog数据库创建
                    string fileName;
                    // GetDbFile reports the path through its out parameter, and the existence and
                    // size checks below inspect that path.
                    DatabaseContext.GetDbFile(Databases.AppLog, out fileName);
                    if (!File.Exists(fileName))
                    {
                        DatabaseContext.CreateDb(Databases.AppLog, true);
                    }
                    else
                    {
                        FileInfo info = new FileInfo(fileName);
                        //文件超过800k
                        if (info.Length > 819200)
                        {
                            DatabaseContext.CreateDb(Databases.AppLog, true);
                        }
                    }
                }
                return _appLog;
            }
        }

        /// <summary>
        /// Passes the event id's text as the source, so unless that text contains "CashierUId" the
        /// other overload replaces it with a Source built from the current cashier.
        /// </summary>
        public void AddInfo(EventId eventId, string message, LogLevel level = LogLevel.Normal)
        {
            this.AddInfo(eventId, eventId.ToString(), message, level);
        }

        public void AddInfo(EventId eventId, string source, string message, LogLevel level = LogLevel.Normal)
        {
            try
            {
                // A source already containing "CashierUId" is kept as given, and any other text is
                // discarded and replaced. The match is case-sensitive, and a null source throws
                // here outside the SQLiteException catch.
                if (!source.Contains("CashierUId"))
                {
                    // With no signed-in cashier, Cashier.Current is null and CashierUId falls back
                    // to 0.
                    var s = new Source()
                    {
                         CashierUId = Cashier.Current?.UId ?? 0,
                         MarkNO = 0,
                         TableCardNo = "",
                         TableName = ""
                    };
                    source = s.ToString();
                }

                string sql = "INSERT INTO InfoLog(level, message, eventId, source, createTime) VALUES(@level, @message, @eventId, @source, @createTime)";
                SQLiteParameter[] paras = new SQLiteParameter[]
                {
                    new SQLiteParameter("@level", level),
                    new SQLiteParameter("@message", message),
                    new SQLiteParameter("@eventId", eventId),
                    new SQLiteParameter("@source", source),
                    new SQLiteParameter("@createTime", DateTime.Now)
                };
                // A SQLiteException from opening or executing is caught below and the entry is
                // dropped without notice, while other exception types reach the caller.
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    conn.ExecuteNonQuery(sql, paras);
                }
            }
            catch (System.Data.SQLite.SQLiteException) 
            { 
            }
            return;
        }

        public DateTime? GetNewTimeForCashierAutoSignInfo() 
        {
            string sql = "SELECT createTime FROM InfoLog WHERE eventId = @EventId ORDER BY createTime DESC LIMIT 1";
            try
            {
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    // The 'as DateTime?' cast yields null when no CASHIER_AUTOSIGN row exists or
                    // when the stored value does not come back as a DateTime. A SQLiteException
                    // also ends in null.
                    return conn.ExecuteScalar(sql, new SQLiteParameter("@EventId", EventId.CASHIER_AUTOSIGN)) as DateTime?;
                }
            }
            catch (System.Data.SQLite.SQLiteException)
            {
            }

            return null;
        }

        /// <summary>
        /// 获取卡券打印任务
        /// </summary>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <returns></returns>
        public EventLogAddRequestModel GetCouponPrintTask(DateTime sTime, DateTime eTime)
        {
            try
            {
                // An aggregate without GROUP BY yields exactly one row, so when nothing matches,
                // qty is 0 and startTime and endTime are NULL. Both bounds are inclusive, and only
                // rows with eventId '4001' and level 0 count, so rows moved to level 4 by
                // ModifyUploadInfoLogToHigh drop out.
                string sql = @"SELECT max(createTime) as endTime, min(createTime) as startTime, count(1) as qty " +
                                  "FROM InfoLog WHERE eventId = '4001' AND level = 0 AND createTime >= @startTime AND createTime <= @endTime";

                SQLiteParameter[] paras = new SQLiteParameter[]
                {
                     new SQLiteParameter("@startTime", sTime),
                     new SQLiteParameter("@endTime", eTime)
                };
                System.Data.DataTable resultTable;
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    resultTable = conn.GetDataTable(sql, paras);
                }
                // The aliases endTime, startTime and qty are the column names the single row
                // exposes to ToObjects.
                return resultTable.ToObjects<EventLogAddRequestModel>().FirstOrDefault();
            }
            catch (Exception e)
            {

            }
            // Any exception, not only a SQLite one, ends here with a model whose value is "0".
            return new EventLogAddRequestModel { value = "0" };
        }

        /// <summary>
        /// 查询所有的InfoLog
        /// </summary>
        /// <returns></returns>
        public List<InfoLog> GetInfoLog()
        {
            // Reads the whole table newest first with no limit, so the list grows with the log.
            // Any exception gives an empty list.
            string sql = "SELECT * FROM InfoLog ORDER BY createTime DESC";
            try
            {
                System.Data.DataTable resultTable;
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    resultTable = conn.GetDataTable(sql);
                }
                return resultTable.ToObjects<InfoLog>().ToList();
            }
            catch (Exception e) { }
            return new List<InfoLog>();
        }

        public List<InfoLog> GetUploadInfoLog()
        { 
            // Level 4 is the mark that ModifyUploadInfoLogToHigh sets, so this returns only rows
            // not yet marked, in no stated order.
            string sql = "SELECT * FROM InfoLog where  level != 4";
            try
            {
                System.Data.DataTable resultTable;
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    resultTable = conn.GetDataTable(sql);
                }
                return resultTable.ToObjects<InfoLog>().ToList();
            }
            catch (Exception e) { }
            return new List<InfoLog>();
        }

        public void ModifyUploadInfoLogToHigh(System.Collections.Generic.IEnumerable<long> ids)
        {
            // Each id is formatted as a number into the IN list, so {3, 7} gives "WHERE id in
            // (3,7)". Level 4 then keeps these rows out of GetUploadInfoLog and
            // GetCouponPrintTask.
            string sql = "UPDATE InfoLog SET level = 4 WHERE id in (" + string.Join(",", ids.Select(o => o.ToString()).ToArray()) + ")";
            try
            {
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    conn.ExecuteNonQuery(sql);
                }
            }
            catch (System.Data.SQLite.SQLiteException)
            {
                
            }
        }

        public void AddAIScanLog(AIScanLog aIScanLog)
        {
            try
            {
                // Every field of aIScanLog is bound as given, including CreateTime. The stored
                // time is therefore the caller's, whereas AddInfo stamps DateTime.Now.
                string sql = "INSERT INTO AIScanLog(AIScanEmun, AIScanOperateEmun, CashierUId, ExecTime, Message, Source, CreateTime) " +
                             "VALUES(@AIScanEmun, @AIScanOperateEmun, @CashierUId, @ExecTime, @Message, @Source, @CreateTime)";
                SQLiteParameter[] paras = new SQLiteParameter[]
                {
                    new SQLiteParameter("@AIScanEmun", aIScanLog.AIScanEmun),
                    new SQLiteParameter("@AIScanOperateEmun", aIScanLog.AIScanOperateEmun),
                    new SQLiteParameter("@CashierUId", aIScanLog.CashierUId),
                    new SQLiteParameter("@ExecTime", aIScanLog.ExecTime),
                    new SQLiteParameter("@Message", aIScanLog.Message),
                    new SQLiteParameter("@Source", aIScanLog.Source),
                    new SQLiteParameter("@CreateTime", aIScanLog.CreateTime)
                };
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    conn.ExecuteNonQuery(sql, paras);
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // Only SQLite errors are caught, and they go to the console rather than into
                // InfoLog.
                Console.WriteLine("#applog AddAISacnLog 错误:" + ex.ToString());
            }
            return;
        }

        public void DeleteAIScanLog(int day) 
        {
            try
            {
                // The julianday difference is in days with fractions, so day = 7 deletes rows
                // created more than 7 × 24 hours ago. SQLite column names ignore case, so
                // createtime matches the CreateTime column written above.
                string sql = @"DELETE FROM AIScanLog WHERE julianday('now')-julianday(createtime)>" + day;
                using (DBThreadConnection conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.AppLog))
                {
                    conn.ExecuteNonQuery(sql);
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                Console.WriteLine("DeleteAIScanLog 错误:" + ex.ToString());
            }
            return; 
        }
    }
}
