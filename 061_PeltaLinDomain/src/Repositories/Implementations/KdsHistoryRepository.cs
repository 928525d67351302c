/*
 * Persists KDS history records in the kdshistory SQLite table. SaveHistory writes a full row with
 * REPLACE INTO, and UpdateHistoryStatus later changes only the retry and status fields of the row
 * with that id. Both methods open a fresh connection per call and store times as text in the
 * yyyy-MM-dd HH:mm:ss pattern. Neither throws: any exception is logged and reported as false, the
 * same value as a write that changed no rows.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class KdsHistoryRepository:PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds.IKdsHistoryRepository
    {
        /// <summary>
        /// 保存KDS历史数据
        /// </summary>
        public bool SaveHistory(KdsHistory history)
        {
            try
            {
                // REPLACE INTO is SQLite's insert-or-replace: if the new row conflicts with an
                // existing one on a unique constraint such as the key, the old row is deleted and
                // this one inserted, so every column, createTime included, is overwritten.
                var sql = @"Replace INTO kdshistory (
                             id,
                             orderSn,
                             description,
                             deviceId,
                             deviceName,
                             deviceAddress,
                             tableInfo,
                             productInfo,
                             cashierInfo,
                             content,
                             status,
                             tryCounter,
                             errorMessage,
                             createTime,
                             updateTime
                         )
                         VALUES (
                             @id,
                             @orderSn,
                             @description,
                             @deviceId,
                             @deviceName,
                             @deviceAddress,
                             @tableInfo,
                             @productInfo,
                             @cashierInfo,
                             @content,
                             @status,
                             @tryCounter,
                             @errorMessage,
                             @createTime,
                             @updateTime
                         )";
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    // Times are turned into 24-hour text without fractions or zone, so a time of
                    // 2:05:09 PM is stored as 14:05:09 after the date part; the method returns
                    // true when the statement reports at least one changed row.
                    return dbConnection.ExecuteNonQuery(sql, new[]
                        {
                            new SQLiteParameter("@id", history.Id),
                            new SQLiteParameter("@orderSn", history.OrderSn),
                            new SQLiteParameter("@description", history.Description),
                            new SQLiteParameter("@deviceId", history.DeviceId),
                            new SQLiteParameter("@deviceName", history.DeviceName),
                            new SQLiteParameter("@deviceAddress", history.DeviceAddress),
                            new SQLiteParameter("@tableInfo", history.TableInfo),
                            new SQLiteParameter("@productInfo", history.ProductInfo),
                            new SQLiteParameter("@cashierInfo", history.CashierInfo),
                            new SQLiteParameter("@content", history.Content),
                            new SQLiteParameter("@status", history.Status),
                            new SQLiteParameter("@tryCounter", history.TryCounter),
                            new SQLiteParameter("@errorMessage", history.ErrorMessage),
                            new SQLiteParameter("@createTime",history.CreateTime.ToString("yyyy-MM-dd HH:mm:ss")),
                            new SQLiteParameter("@updateTime", history.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss")),
                         }) > 0;
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged and false is returned, so a caller cannot tell
                // a database error from a write that changed nothing.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 更新记录的状态
        /// </summary>
        public bool UpdateHistoryStatus(KdsHistory history)
        {
            // Only status, tryCounter, errorMessage and updateTime are changed; content, device
            // fields and createTime keep the values written by SaveHistory.
            var sql = "update kdshistory set status=@status,tryCounter=@tryCounter,errorMessage=@errorMessage,updateTime=@updateTime where id=@id";
            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    // Returns false when no row has this id, for example if SaveHistory was never
                    // called or failed for this record.
                    return dbConnection.ExecuteNonQuery(sql, new[]
                        {
                            new SQLiteParameter("@id", history.Id),
                            new SQLiteParameter("@status", history.Status),
                            new SQLiteParameter("@tryCounter", history.TryCounter),
                            new SQLiteParameter("@errorMessage", history.ErrorMessage),
                            new SQLiteParameter("@updateTime", history.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss")),
                         }) > 0;
                }
            }
            catch (Exception ex)
            {
                // Like SaveHistory, failures are logged and turned into false instead of being
                // thrown.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }
    }
}
