/*
 * Keeps a queue of product sync messages in the SyncProductPack table of the Databases.Sync SQLite
 * database. New messages are inserted one at a time, and pending ones are read back with the most
 * retried first. Their retry count, success flag and execute time are written back in one
 * transaction, and successful ones older than a cut-off are purged. Each method opens its own
 * connection and logs errors instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
   public class SyncProductPackRepository:ISyncProductPackRepository
    {
       /// <summary>
       /// All updates share one transaction: an exception rolls back every row and returns false
       /// without logging. Per-row affected counts are ignored, so an Id that matches nothing still
       /// counts as success.
       /// </summary>
       public bool UpdateRecords(List<SyncProductPack> list)
       {
           bool result = false;
           string sql = "update SyncProductPack set RetryCount=@RetryCount, IsSuccessExecute = @IsSuccessExecute,ExecuteTime = @ExecuteTime where Id = @Id";
           try
           {
               using (var threadConnection = DBConnectionFactory.Create(Databases.Sync))
               {
                   using (var transaction = threadConnection.BeginTransaction())
                   {
                       try
                       {
                           foreach (var item in list)
                           {
                               var retCode = transaction.ExecuteNonQuery(sql,
                                   new SQLiteParameter("@Id", item.Id),
                                   new SQLiteParameter("@RetryCount", item.RetryCount),
                                   new SQLiteParameter("@IsSuccessExecute", item.IsSuccessExecute),
                                   new SQLiteParameter("@ExecuteTime", item.ExecuteTime));
                           }

                           transaction.Commit();

                           result = true;
                       }
                       catch (Exception ex)
                       {
                           transaction.Rollback();
                       }
                   }
               }
           }
           catch (Exception ex)
           {
               // Logs the stack trace of errors not handled by the inner rollback, such as a
               // failure to open the connection.
               LoggerFactory.GetLogger().ErrorAsync("获取UpdateRecords时出错：" + ex.StackTrace);
           }
           return result;
       }

       public IEnumerable<SyncProductPack> LoadNotExecuteData()
       {
           IEnumerable<SyncProductPack> result = null; 
           // ifnull treats a NULL IsSuccessExecute as not yet executed, and rows with the highest
           // RetryCount come first.
           string sql = "select * from SyncProductPack where  ifnull(IsSuccessExecute,0) = 0 order by RetryCount desc";
           DataTable table;
           try
           {
               using (var threadConnection = DBConnectionFactory.Create(Databases.Sync))
               {
                   table = threadConnection.GetDataTable(sql);
               }
               // Rows are built by SyncProductPack.Create from the detached table; if anything
               // throws, the result stays null.
               result = table.ToObjects<SyncProductPack>(row=>SyncProductPack.Create(row), true);
           }
           catch (Exception ex)
           {
               LoggerFactory.GetLogger().ErrorAsync("获取LoadNotExecuteData时出错：" + ex.StackTrace);
           }

           return result;
       }


       /// <summary>
       /// Without a transaction, each item is inserted on its own, and a failing item is logged and
       /// skipped while the loop goes on. The returned flag is the outcome of the last insert that
       /// did not throw, so earlier failures don't show in it.
       /// </summary>
       public bool InsertSyncProductPack(List<SyncProductPack> list)
       {
           bool result = false;
           string sql = "insert into SyncProductPack (MessageType, InsertDate, Tables,ProductUid,SyncUid,syncVersion,businessType)values(@MessageType, @InsertDate, @Tables,@ProductUid,@SyncUid,@syncVersion,@businessType)";
           using (var threadConnection = DBConnectionFactory.Create(Databases.Sync))
           {
               foreach (var item in list)
               {
                   try
                   {
                       var date = string.Empty;
                       // A missing InsertDate is stored as an empty string; otherwise the 24-hour
                       // pattern yyyy-MM-dd HH:mm:ss is used, so the stored text sorts in time
                       // order.
                       if (item.InsertDate.HasValue&&item.InsertDate.HasValue)
                       {
                           date = item.InsertDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                       }
                       result = threadConnection.ExecuteNonQuery(sql,
                                        new SQLiteParameter("@MessageType", item.MessageType),
                                        new SQLiteParameter("@insertDate", date),
                                        new SQLiteParameter("@Tables", item.Tables),
                                        new SQLiteParameter("@ProductUid", item.ProductUid),
                                        new SQLiteParameter("@SyncUid", item.SyncUid),
                                        new SQLiteParameter("@syncVersion", item.syncVersion),
                                        new SQLiteParameter("@businessType", item.businessType)
                                        ) > 0;
                   }
                   catch (Exception ex)
                   {
                       LoggerFactory.GetLogger().ErrorAsync("获取InsertSyncProductPack时出错：" + ex.StackTrace);
                   }
               }
           }

           return result;
       }

       public bool DeleteRecords(int days)
       {
           bool result = false;
           // SQLite joins days with ' day' to build a date modifier. For example, days = -30 gives
           // '-30 day', which removes successful rows whose ExecuteTime is before local now minus
           // 30 days; a positive value moves the cut-off into the future.
           string sql = "delete from SyncProductPack where IsSuccessExecute=1 and ExecuteTime < datetime('now', 'localtime', @days || ' day')";
           try
           {
               using (var threadConnection = DBConnectionFactory.Create(Databases.Sync))
               {
                   // True only when at least one row was deleted; errors are logged and give
                   // false.
                   result = threadConnection.ExecuteNonQuery(sql,
                       new SQLiteParameter("@days", days)) > 0;
               }
           }
           catch (Exception ex)
           {
               LoggerFactory.GetLogger().ErrorAsync("获取DeleteRecords时出错：" + ex.StackTrace);
           }

           return result;
       }
    }
}
