/*
 * Stores and reads the AIOperationLog table of the default SQLite database. Each method opens its
 * own connection from DBConnectionFactory, runs one or two parameterised statements, and reports
 * success as true when at least one row was affected. Rows are grouped by vticketUid. A row of
 * operationType 3 acts as a link: its operationData names another vticketUid, and the
 * linked-ticket methods reach the related rows through that value with a subquery. ReplaceRecord
 * reuses Add when it finds no matching row, and every method catches only SQLiteException, logs it
 * and returns its default result instead of throwing.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AIOperationLogRepository : IAIOperationLogRepository
    {
        /// <summary>
        /// Inserts one row with the uid the caller supplies. The operateLogType enum is stored as
        /// its integer value, and operateString goes into operationData unchanged.
        /// </summary>
        public bool Add(AIOperationLogModel model)
        {
            bool result = false;
            string sql = @"INSERT INTO AIOperationLog (uid,vticketUid,operationType,operationData) VALUES(@uid,@vticketUid,@operationType,@operationData);";
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@uid", model.uid),
                    new SQLiteParameter("@vticketUid", model.vticketUid),
                    new SQLiteParameter("@operationType", (int)model.operateLogType),
                    new SQLiteParameter("@operationData", model.operateString)
                };
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    // ExecuteNonQuery returns the number of affected rows, so any count above zero
                    // maps to true.
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增AI埋点操作记录时失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Deletes the row identified by uid. It returns false when no row has that uid, the same
        /// result as when the delete fails.
        /// </summary>
        public bool RemoveRecord(long uid)
        {
            bool result = false;
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@uid", uid),                  
                }; 
                #region sql
                string sql = @"DELETE FROM AIOperationLog where uid=@uid";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除AI埋点操作记录时失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// The parameter is a vticketUid, not a row uid. The method removes the ticket's link row
        /// and every row of the ticket that link points to.
        /// </summary>
        public bool RemoveAll(long uid)
        {
            bool result = false;
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@ticketUid", uid),                  
                };
                #region sql
                // This delete must run first because its subquery reads operationData from the
                // ticket's type-3 row. Deleting that row first would leave the subquery empty and
                // the linked rows in place. Example: if the type-3 row of ticket 10 holds a value
                // equal to 42, every row of ticket 42 is deleted. With no type-3 row, the subquery
                // yields NULL and nothing matches.
                string sql = @"DELETE FROM AIOperationLog where vticketUid=(select operationData FROM AIOperationLog where operationType=3 And vticketUid=@ticketUid)";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
                #region sql
                // Drops only the link row itself; other rows stored under the passed ticket stay.
                sql = @"Delete From AIOperationLog Where operationType = 3 And vticketUid = @ticketUid";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    // The returned flag is overwritten here, so it reflects only this second
                    // delete.
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除AI埋点操作记录时失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Uses the same two-step removal as RemoveAll, but on the linked ticket only rows of types
        /// 3, 4 and 5 are deleted; rows of other types there remain.
        /// </summary>
        public bool RemoveCompleteTicketData(long vticketUid)
        {
            bool result = false;
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@ticketUid", vticketUid),                  
                };
                #region sql
                string sql = @"DELETE FROM AIOperationLog where vticketUid=(select operationData FROM AIOperationLog where operationType=3 And vticketUid=@ticketUid) And operationType In(3,4,5);";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
                #region sql
                // As in RemoveAll, the link row goes last and alone determines the returned flag.
                sql = @"Delete From AIOperationLog Where operationType = 3 And vticketUid = @ticketUid";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除AI埋点操作记录时失败：" + ex.ToString());
            }
            return result;            
        }
        /// <summary>
        /// Returns the rows of the ticket linked from ticketUid's type-3 row, not the rows of
        /// ticketUid itself. If several type-3 rows exist, SQLite's scalar subquery uses the first
        /// one it produces.
        /// </summary>
        public IEnumerable<AIOperationLogModel> GetAIOperationLog(long ticketUid)
        {
            IEnumerable<AIOperationLogModel> aiOperationLogContext = new AIOperationLogModel[] { };
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@ticketUid", ticketUid)
                };
                #region sql
                string sql = @"select * FROM AIOperationLog where vticketUid=(select operationData FROM AIOperationLog where operationType=3 And vticketUid=@ticketUid)";
                #endregion
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                return dt.ToObjects(row => AIOperationLogModel.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查找AI埋点操作记录时失败：" + ex.ToString());
            }
            return aiOperationLogContext;
        }
        /// <summary>
        /// Acts as an upsert for click records. Among existing rows with the same ticket and
        /// operation type, a row whose JSON payload has an equal DetectBarCode, X and Y gets its
        /// operationData overwritten. Otherwise the model is inserted as a new row through Add.
        /// </summary>
        public bool ReplaceRecord(AIOperationLogModel aIOperationLogModel)
        {
            bool result = false;
            try
            {
                // Holds a thread connection from DBThreadConnection across the lookup and the
                // write that follows it. The inner calls still open their own connections through
                // DBConnectionFactory.
                using(DBThreadConnection.GetThreadConnection(Databases.Default, 1000))
                {
                    string sql = @"select * From AIOperationLog Where operationType = @operationType And vticketUid = @ticketUid";
                    var parameters = new[] {
                    new SQLiteParameter("@ticketUid", aIOperationLogModel.vticketUid),
                    new SQLiteParameter("@operationType", (int)aIOperationLogModel.operateLogType),
                      new SQLiteParameter("@operationData", aIOperationLogModel.operateString)
                    }; 
                    System.Data.DataTable dt;
                    using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                    {
                        dt = dbContext.GetDataTable(sql, parameters);
                    }
                    // A null table leaves result false, and nothing is written.
                    if (dt != null)
                    {
                        if (dt.Rows.Count == 0)
                        {
                            result = this.Add(aIOperationLogModel);
                        }
                        else
                        {
                            bool isproducePhoto = false;
                            long uid = 0;
                            var aIOperationLogModels = dt.ToObjects(row => AIOperationLogModel.Create(row));
                            // Both the incoming and the stored payloads are parsed as
                            // AIOperationLogReplaceClickModel. If either parse yields null, that
                            // row never matches, so an unparseable incoming payload always ends in
                            // an insert.
                            AIOperationLogReplaceClickModel newaIOperationLogReplaceClickModel = JsonHelper.ToObject<AIOperationLogReplaceClickModel>(aIOperationLogModel.operateString);
                            // The loop stops at the first match. When several stored rows share
                            // the same barcode and coordinates, only the first one the query
                            // returned is updated.
                            foreach (var item in aIOperationLogModels)
                            {
                                AIOperationLogReplaceClickModel aIOperationLogReplaceClickModel = JsonHelper.ToObject<AIOperationLogReplaceClickModel>(item.operateString);
                                if (newaIOperationLogReplaceClickModel != null && aIOperationLogReplaceClickModel != null && aIOperationLogReplaceClickModel.DetectBarCode == newaIOperationLogReplaceClickModel.DetectBarCode
                                    && aIOperationLogReplaceClickModel.X == newaIOperationLogReplaceClickModel.X
                                    && aIOperationLogReplaceClickModel.Y == newaIOperationLogReplaceClickModel.Y)
                                {
                                    uid = item.uid;
                                    isproducePhoto = true;
                                    break;
                                }
                            }
                            if (isproducePhoto)
                            {
                                // Only operationData changes; the row keeps its uid, ticket and
                                // type.
                                sql = @"update AIOperationLog set  operationData=@operationData where uid=@uid ";
                                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                                {
                                    var updateParameters = new[] {
                                                new SQLiteParameter("@uid", uid),
                                                new SQLiteParameter("@operationData", aIOperationLogModel.operateString)
                                    };
                                    result = dbContext.ExecuteNonQuery(sql, updateParameters) > 0;
                                }
                            }
                            else 
                            {
                                // A row with the same ticket and type but a different barcode or
                                // position is kept, and the model is added as an additional row.
                                result = this.Add(aIOperationLogModel);
                            }
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("ReplaceRecordAI埋点操作记录时失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Filters plainly by ticket and type, with no link lookup, unlike the single-argument
        /// overload.
        /// </summary>
        public IEnumerable<AIOperationLogModel> GetAIOperationLog(long vticketUid, AIOperationLogType operateLogType)
        {
            IEnumerable<AIOperationLogModel> aiOperationLogContext = new List<AIOperationLogModel>();
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@ticketUid", vticketUid),
                    new SQLiteParameter("@operateLogType",(int)operateLogType)
                }; 
                #region sql
                string sql = @"select * FROM AIOperationLog where operationType=@operateLogType And vticketUid=@ticketUid";
                #endregion
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                return dt.ToObjects(row => AIOperationLogModel.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查找AI埋点操作记录时失败：" + ex.ToString());
            }
            return aiOperationLogContext;
        }
        /// <summary>
        /// Deletes every row stored under vticketUid, link rows included, without following links
        /// to other tickets.
        /// </summary>
        public bool RemoveTicketData(long vticketUid) 
        {
            bool result = false;
            try
            {
                var parameters = new[] {
                    new SQLiteParameter("@ticketUid", vticketUid)
                };
                #region sql
                string sql = @"DELETE FROM AIOperationLog where  vticketUid=@ticketUid;";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                // Unlike the other handlers, this one passes the exception as a separate argument
                // instead of appending it to the message text.
                LoggerFactory.GetLogger().ErrorAsync("RemoveTicketData删除AI埋点操作记录时失败：", ex);
            }
            return result;
        }
    }
}
