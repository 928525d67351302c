/*
 * Stores AI tool sync messages and their per-item detail rows in the offline SQLite database,
 * opening a new connection from DBConnectionFactory on every call. Messages are written with Add
 * and read back by uid. Details are written with AddAIToolSyncMessageDetail, looked up by barcode,
 * url, cmd and status, and have their execution outcome rewritten by uid through
 * UpdateAIToolSyncMessageDetailStatus. GetFailAIToolSyncMessageDetail returns details whose
 * executeStatus is null, 0 or -1, and both tables are pruned by creation date through the two
 * day-based delete methods. The reads and inserts log database errors and return null, false or an
 * empty list, while the two deletes let exceptions reach the caller.
 */
namespace PeltaLin.Domain.Repositories.Implementations.AI
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;
    using PeltaLin.Core.Json;

    public class AIToolSyncMessageRepository : IAIToolSyncMessageRepository
    {   
        /// <summary>
        /// Returns the first row with the given uid, mapped through AIToolSyncMessage.Create. It
        /// returns null when no row matches, or when a SQLiteException is caught and logged.
        /// </summary>
        public AIToolSyncMessage GetAIToolSyncMessage(long uid)
        {
            AIToolSyncMessage result = null;

            try
            {
                string sql = @"select * FROM AIToolSyncMessage where uid=@uid";
                DataTable table = null;

                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    SQLiteParameter[] parameters = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@uid", uid)
                    };

                    table = connection.GetDataTable(sql, parameters);
                    result = table.FirstOrDefault(row => AIToolSyncMessage.Create(row), true);
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAIToolSyncMessage失败：" + ex.ToString());
            }

            return result;
        }
        /// <summary>
        /// Returns true only when the insert reports at least one affected row. A SQLiteException
        /// is logged and yields false, so the caller must check the result rather than rely on an
        /// exception.
        /// </summary>
        public bool Add(AIToolSyncMessage aIToolSyncMessage)
        {
            bool result = false;
            var strSql = "INSERT INTO AIToolSyncMessage (uid,cmd,param,paramV4,createDateTime) VALUES(@uid,@cmd,@param,@paramV4,@createDateTime);";
            
            try
            {
                // param and paramV4 are not stored as objects: each is turned into JSON text by
                // ToJson before binding. Any reader of these columns gets that text back.
                var parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@uid", aIToolSyncMessage.uid),
                    new SQLiteParameter("@cmd", aIToolSyncMessage.cmd),
                    new SQLiteParameter("@param", aIToolSyncMessage.param.ToJson()),
                    new SQLiteParameter("@paramV4", aIToolSyncMessage.paramV4.ToJson()),
                    new SQLiteParameter("@createDateTime", aIToolSyncMessage.createDateTime),
                   
                };

                using (var work = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    result = work.ExecuteNonQuery(strSql, parameters)>0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增AIToolSyncMessage操作记录时失败：" + ex.ToString());
            }

            return result;

        }
        /// <summary>
        /// Removes messages whose createDateTime sorts before SQLite's datetime('now', 'start of
        /// day', '-N day'), where 'now' is evaluated in UTC. With day = 7 the cutoff is midnight
        /// seven days before the start of today, so rows from today and the previous seven days
        /// remain. The result is false when nothing matched, and there is no try block, so database
        /// errors propagate.
        /// </summary>
        public bool Delete(int day)
        {
            var reuslt = false;
            // The day count is formatted straight into the SQL text rather than bound as a
            // parameter. Because it is an int, only digits and a sign can reach the statement.
            var strSql = string.Format("delete from AIToolSyncMessage where createDateTime< datetime('now', 'start of day', '-{0} day')",day);
          
            using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
            {
                reuslt = connection.ExecuteNonQuery(strSql) > 0;
            }

            return reuslt;
        }

        public List<AIToolSyncMessageDetail> GetFailAIToolSyncMessageDetail()
        {
            List<AIToolSyncMessageDetail> reuslt =new List<AIToolSyncMessageDetail> ();
            
            try
            {
                // ifnull maps a NULL executeStatus to 0, so rows whose status was never set are
                // returned together with rows whose status is 0 or -1.
                string sql = @"select * FROM AIToolSyncMessageDetail where ifnull(executeStatus,0)=0 or executeStatus=-1";
                DataTable table = null;

                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {                  

                    table = connection.GetDataTable(sql);
                    // On a SQLiteException the list created above is returned unchanged, so
                    // callers get an empty list rather than null.
                    reuslt = table.ToObjects(row => AIToolSyncMessageDetail.Create(row),true);
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetFailAIToolSyncMessageDetail失败：" + ex.ToString());
            }

            return reuslt;
        }
        /// <summary>
        /// All ten columns are bound from the given object, including executeStatus,
        /// executeDateTime and executeMsg, so a detail can be stored with an outcome already set.
        /// The result is true when a row was inserted and false after a logged SQLiteException.
        /// </summary>
        public bool AddAIToolSyncMessageDetail(AIToolSyncMessageDetail aiToolSyncMessageDetail)
        {
            bool result = false;
            var strSql = "INSERT INTO AIToolSyncMessageDetail (uid,AIToolSyncMessageUid,cmd,modeltype,barcode,url,createDateTime,executeStatus,executeDateTime,executeMsg) VALUES(@uid,@AIToolSyncMessageUid,@cmd,@modeltype,@barcode,@url,@createDateTime,@executeStatus,@executeDateTime,@executeMsg);";

            try
            {
                var parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@uid", aiToolSyncMessageDetail.uid),
                    new SQLiteParameter("@AIToolSyncMessageUid", aiToolSyncMessageDetail.AIToolSyncMessageUid),
                    new SQLiteParameter("@cmd", aiToolSyncMessageDetail.cmd),
                    new SQLiteParameter("@modeltype", aiToolSyncMessageDetail.modeltype),
                    new SQLiteParameter("@barcode", aiToolSyncMessageDetail.barcode),
                    new SQLiteParameter("@url", aiToolSyncMessageDetail.url),
                    new SQLiteParameter("@createDateTime", aiToolSyncMessageDetail.createDateTime),
                    new SQLiteParameter("@executeStatus", aiToolSyncMessageDetail.executeStatus),
                    new SQLiteParameter("@executeDateTime", aiToolSyncMessageDetail.executeDateTime),
                    new SQLiteParameter("@executeMsg", aiToolSyncMessageDetail.executeMsg)
                   
                };

                using (var work = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    result = work.ExecuteNonQuery(strSql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增AddAIToolSyncMessageDetail操作记录时失败：" + ex.ToString());
            }

            return result;

        }
        /// <summary>
        /// Matches a single row by uid and rewrites only executeStatus, executeDateTime and
        /// executeMsg. The other columns keep their inserted values. The result is false when no
        /// row has that uid or when a SQLiteException is logged.
        /// </summary>
        public bool UpdateAIToolSyncMessageDetailStatus(AIToolSyncMessageDetail aiToolSyncMessageDetail)
        {
            bool result = false;
            var strSql = "Update AIToolSyncMessageDetail set executeStatus=@executeStatus ,executeDateTime=@executeDateTime, executeMsg=@executeMsg where uid=@uid;";

            try
            {
                var parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@uid", aiToolSyncMessageDetail.uid),
                    new SQLiteParameter("@executeStatus", aiToolSyncMessageDetail.executeStatus),
                    new SQLiteParameter("@executeDateTime", aiToolSyncMessageDetail.executeDateTime),
                    new SQLiteParameter("@executeMsg", aiToolSyncMessageDetail.executeMsg)

                };

                using (var work = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    result = work.ExecuteNonQuery(strSql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateAIToolSyncMessageDetailStatus操作记录时失败：" + ex.ToString());
            }

            return result;

        }

        /// <summary>
        /// Prunes the detail table with the same cutoff rule as Delete: rows created before
        /// midnight (UTC) N days before today are removed. This does not depend on whether the
        /// parent message row still exists, and exceptions are not caught.
        /// </summary>
        public bool DeleteAIToolSyncMessageDetail(int day)
        {
            var reuslt = false;
            var strSql = string.Format("delete from AIToolSyncMessageDetail where createDateTime< datetime('now', 'start of day', '-{0} day')", day);

            using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
            {
                reuslt = connection.ExecuteNonQuery(strSql) > 0;
            }

            return reuslt;
        }

        /// <summary>
        /// Finds the first detail that matches all four values exactly, or returns null. Because
        /// SQL equality with NULL is never true, a null barcode, url or cmd matches no row. Unlike
        /// the other reads, this catches every exception type, logs it and returns null.
        /// </summary>
        public AIToolSyncMessageDetail GetAIToolSyncMessageDetail(string barcode,string url,string cmd,int executeStatus)
        {
            AIToolSyncMessageDetail result = null;

            try
            {
                var parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@executeStatus", executeStatus),
                    new SQLiteParameter("@barcode", barcode),
                     new SQLiteParameter("@url", url),
                      new SQLiteParameter("@cmd", cmd),

                    new SQLiteParameter("@executeStatus", executeStatus)
                };
                string sql = @"select * FROM AIToolSyncMessageDetail where executeStatus=@executeStatus and barcode=@barcode and  url=@url and cmd=@cmd ";
                DataTable table = null;

                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    table = connection.GetDataTable(sql, parameters);
                    result = table.FirstOrDefault(row => AIToolSyncMessageDetail.Create(row),true);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAIToolSyncMessageDetail失败：", ex);
            }

            return result;
        }
    }
}
