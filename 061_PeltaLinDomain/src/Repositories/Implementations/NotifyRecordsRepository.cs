/*
 * Stores and reads raw notification records in the center database, not the order database used by
 * the other repositories. LoadNotFetchedData finds records still waiting to be fetched, and
 * InsertNewRecords adds one. UpdateRecords sets a record's fetched flag and fetch time, which
 * decides whether LoadNotFetchedData still returns it. Read errors are logged and yield null.
 * Write methods return false on SQLite errors, and they log and rethrow anything else.
 */
using System.Collections.Generic;
using System.Data;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class NotifyRecordsRepository : INotifyRecordsRepository
    {
        /// <summary>
        /// 加载所有没有获取的数据记录
        /// </summary>
        public IEnumerable<NotifyRecords> LoadNotFetchedData()
        {
            // Left null, so a failed query returns null rather than an empty sequence.
            IEnumerable<NotifyRecords> result = null;
            
            // Only unfetched records with hasSubTable = 1 are loaded, so unfetched rows without it
            // are never returned here.
            string sql = "select * from NotifyRecords where fetched = 0 and hasSubTable = 1";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.CenterDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                result = dt.ToObjects<NotifyRecords>(true).ToList();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取NotifyFlag时出错：" + ex.ToString());
            }

            return result;
        }

        public bool InsertNewRecords(NotifyRecords item)
        {
            bool flag = false;
            string sql = @"insert into NotifyRecords (id, messageType, fromUserId, toUserId, fetched, fetchDate, insertDate, messageContent, 
                hasSubTable, clientType, isNotify, deviceUid)values(@id, @messageType, @fromUserId, @toUserId, @fetched, @fetchDate, @insertDate, 
                @messageContent, @hasSubTable, @clientType, @isNotify, @deviceUid)";

            try
            {
                // Each optional value starts as DBNull, so a missing value is stored as SQL NULL
                // rather than as a default.
                object fetchDate = System.DBNull.Value;
                object insertDate = System.DBNull.Value;
                object jsonData = System.DBNull.Value;
                // An empty deviceUid is treated like null and stored as NULL.
                if (!string.IsNullOrEmpty(item.deviceUid))
                {
                    jsonData = item.deviceUid;
                }
                if (item.fetchDate != null && item.fetchDate.HasValue)
                {
                    // Dates are stored as yyyy-MM-dd HH:mm:ss text.
                    fetchDate = item.fetchDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (item.insertDate != null && item.insertDate.HasValue)
                {
                    insertDate = item.insertDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }

                using (var conn = DBConnectionFactory.Create(Databases.CenterDb))
                {
                    // A constraint violation raised by the database arrives as a SQLiteException,
                    // which is logged and makes the method return false.
                    flag = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@id", item.id),
                        new SQLiteParameter("@messageType", item.messageType),
                        new SQLiteParameter("@fromUserId", item.fromUserId),
                        new SQLiteParameter("@toUserId", item.toUserId),
                        new SQLiteParameter("@fetched", item.fetched),
                        new SQLiteParameter("@fetchDate", fetchDate),
                        new SQLiteParameter("@insertDate", insertDate),
                        new SQLiteParameter("@messageContent", item.messageContent),
                        new SQLiteParameter("@hasSubTable", item.hasSubTable),
                        new SQLiteParameter("@clientType", item.clientType),
                        new SQLiteParameter("@isNotify", item.isNotify),
                        new SQLiteParameter("@deviceUid", jsonData)) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("插入NotifyRecords时异常：" + ex.ToString());
            }
            catch (System.Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return flag;
        }

        /// <summary>
        /// Sets fetched and fetchDate on one record by id. Returns false when no row has that id,
        /// because then no row is affected.
        /// </summary>
        public bool UpdateRecords(long id, bool fetched, System.DateTime fetchDate)
        {
            bool flag = false;
            string sql = "update NotifyRecords set fetched=@fetched, fetchDate = @fetchDate where id = @id";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.CenterDb))
                {
                    flag = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@id", id),
                        new SQLiteParameter("@fetched", fetched),
                        new SQLiteParameter("@fetchDate", fetchDate.ToString("yyyy-MM-dd HH:mm:ss"))) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新NotifyRecords时异常：" + ex.ToString());
            }
            catch (System.Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return flag;
        }
    }
}
