/*
 * Stores coupon-consumption recovery records in a local SQLite table so that an interrupted
 * consumption can later be found and finished. InsertConsuming writes the row first. MarkConsumed
 * moves a whole batch to ConsumedPendingCompletion, MarkOperation and TryMarkOperation record the
 * recovery action on one row, GetUnfinished lists rows still in either pending status, and
 * DeleteByBatchUid removes a batch. After the insert, every statement is scoped to the signed-in
 * account's user id and a device id. Each method opens its own connection, logs any exception and
 * returns false, null or an empty list instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations.Coupon
{
    public class CouponConsumeRecoveryRepository : ICouponConsumeRecoveryRepository
    {
        public bool InsertConsuming(CouponConsumeRecovery record)
        {
            // A null record returns false without touching the database or writing a log.
            if (record == null)
                return false;

            try
            {
                // Each call opens and disposes its own connection, so no transaction spans two
                // calls. If the process stops between InsertConsuming and MarkConsumed, the row
                // stays in its inserted status, and GetUnfinished can find it.
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // Enums are stored as their integer values. The method returns true only when
                    // at least one row is written. Parameter names must match the placeholders in
                    // BuildInsert.
                    return dbConn.ExecuteNonQuery(CouponConsumeRecoverySqlBuilder.BuildInsert(),
                        new SQLiteParameter("@uid", record.Uid),
                        new SQLiteParameter("@userId", record.UserId),
                        new SQLiteParameter("@deviceId", record.DeviceId),
                        new SQLiteParameter("@cashierUid", record.CashierUid),
                        new SQLiteParameter("@tableUid", record.TableUid),
                        new SQLiteParameter("@originalTableStatusUid", record.OriginalTableStatusUid),
                        new SQLiteParameter("@couponType", (int)record.CouponType),
                        new SQLiteParameter("@consumeBatchUid", record.ConsumeBatchUid),
                        new SQLiteParameter("@status", (int)record.Status),
                        new SQLiteParameter("@operationType", (int)record.OperationType),
                        new SQLiteParameter("@detail", record.Detail),
                        new SQLiteParameter("@lastError", record.LastError),
                        new SQLiteParameter("@createdDateTime", record.CreatedDateTime),
                        new SQLiteParameter("@updatedDateTime", record.UpdatedDateTime)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                // Any database failure, such as a duplicate key, is logged with the uid, the batch
                // and the detail, and is reported only as false.
                LoggerFactory.GetLogger().ErrorAsync($"新增券核销恢复记录失败，记录UID：{record.Uid}，批次：{record.ConsumeBatchUid}，券明细：{record.Detail}", ex);
                return false;
            }
        }

        public bool MarkConsumed(long consumeBatchUid, string detail)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // This matches every row of the batch, because the SQL has no LIMIT. It sets
                    // the status to ConsumedPendingCompletion and clears lastError to an empty
                    // string rather than NULL. It returns false when nothing matched, e.g. a batch
                    // that was never inserted or that was inserted under another account.
                    return dbConn.ExecuteNonQuery(CouponConsumeRecoverySqlBuilder.BuildMarkConsumed(),
                        new SQLiteParameter("@status", (int)CouponConsumeRecoveryStatus.ConsumedPendingCompletion),
                        new SQLiteParameter("@detail", detail),
                        new SQLiteParameter("@lastError", string.Empty),
                        new SQLiteParameter("@updatedDateTime", DateTime.Now),
                        new SQLiteParameter("@consumeBatchUid", consumeBatchUid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", PosClientContext.DeviceId)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"更新券核销恢复记录为已核销失败，批次：{consumeBatchUid}，券明细：{detail}", ex);
                return false;
            }
        }

        public bool MarkOperation(long uid, CouponRecoveryOperationType operationType, string lastError = null)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // This is an unconditional overwrite of one row chosen by uid. When lastError
                    // is left at its default of null, the column is set to NULL and any earlier
                    // error is lost.
                    return dbConn.ExecuteNonQuery(CouponConsumeRecoverySqlBuilder.BuildMarkOperation(),
                        new SQLiteParameter("@operationType", (int)operationType),
                        new SQLiteParameter("@lastError", lastError),
                        new SQLiteParameter("@updatedDateTime", DateTime.Now),
                        new SQLiteParameter("@uid", uid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", PosClientContext.DeviceId)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"更新券核销恢复记录操作状态失败，记录UID：{uid}，操作：{operationType}，错误：{lastError}", ex);
                return false;
            }
        }

        public bool UpdateDetail(long uid, string detail)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // Only detail and updatedDateTime change. Status and operationType are left as
                    // they were.
                    return dbConn.ExecuteNonQuery(CouponConsumeRecoverySqlBuilder.BuildUpdateDetail(),
                        new SQLiteParameter("@detail", detail),
                        new SQLiteParameter("@updatedDateTime", DateTime.Now),
                        new SQLiteParameter("@uid", uid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", PosClientContext.DeviceId)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"更新券核销恢复明细失败，记录UID：{uid}，券明细：{detail}", ex);
                return false;
            }
        }

        /// <summary>
        /// This is a compare-and-set. The row is updated only while its operationType still equals
        /// expectedOperationType. Example: a row is at operation A, and one caller moves it A→B and
        /// gets true. A second caller then tries A→C, finds B, matches 0 rows and gets false. Use
        /// this to claim a row when two paths may try to recover it at once.
        /// </summary>
        public bool TryMarkOperation(long uid, CouponRecoveryOperationType expectedOperationType, CouponRecoveryOperationType operationType, string lastError = null)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    return dbConn.ExecuteNonQuery(CouponConsumeRecoverySqlBuilder.BuildTryMarkOperation(),
                        new SQLiteParameter("@operationType", (int)operationType),
                        new SQLiteParameter("@expectedOperationType", (int)expectedOperationType),
                        new SQLiteParameter("@lastError", lastError),
                        new SQLiteParameter("@updatedDateTime", DateTime.Now),
                        new SQLiteParameter("@uid", uid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", PosClientContext.DeviceId)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"原子更新券核销恢复记录操作状态失败，记录UID：{uid}，原操作：{expectedOperationType}，新操作：{operationType}，错误：{lastError}", ex);
                return false;
            }
        }

        public IEnumerable<CouponConsumeRecovery> GetUnfinished(string deviceId)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // The rows returned are the ones in Consuming or ConsumedPendingCompletion for
                    // the current user and the given device, with the most recently updated first.
                    DataTable table = dbConn.GetDataTable(CouponConsumeRecoverySqlBuilder.BuildGetUnfinished(),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", deviceId),
                        new SQLiteParameter("@consuming", (int)CouponConsumeRecoveryStatus.Consuming),
                        new SQLiteParameter("@consumedPendingCompletion", (int)CouponConsumeRecoveryStatus.ConsumedPendingCompletion));

                    return table.ToObjects<CouponConsumeRecovery>().ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"查询未完成券核销恢复记录失败，设备：{deviceId}", ex);
                // On failure it returns an empty array rather than null, so callers can enumerate
                // the result without a null check.
                return new CouponConsumeRecovery[0];
            }
        }

        public CouponConsumeRecovery GetByBatchUid(long consumeBatchUid, string deviceId)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    DataTable table = dbConn.GetDataTable(CouponConsumeRecoverySqlBuilder.BuildGetByBatchUid(),
                        new SQLiteParameter("@consumeBatchUid", consumeBatchUid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", deviceId));

                    // LIMIT 1 with no ORDER BY: if a batch has several rows, which one comes back
                    // is not defined. Null means either no match or a logged error, and callers
                    // cannot tell the two apart.
                    return table.ToObjects<CouponConsumeRecovery>().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"按批次查询券核销恢复记录失败，设备：{deviceId}，批次：{consumeBatchUid}", ex);
                return null;
            }
        }

        public CouponConsumeRecovery GetByUid(long uid, string deviceId)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    DataTable table = dbConn.GetDataTable(CouponConsumeRecoverySqlBuilder.BuildGetByUid(),
                        new SQLiteParameter("@uid", uid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", deviceId));

                    // Null is returned when no row matches or when the query fails.
                    return table.ToObjects<CouponConsumeRecovery>().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"按记录UID查询券核销恢复记录失败，设备：{deviceId}，记录UID：{uid}", ex);
                return null;
            }
        }

        public bool DeleteByBatchUid(long consumeBatchUid, string deviceId)
        {
            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // Removes every row of the batch for this user and device. The result is false
                    // when nothing matched or when the delete failed.
                    return dbConn.ExecuteNonQuery(CouponConsumeRecoverySqlBuilder.BuildDeleteByBatchUid(),
                        new SQLiteParameter("@consumeBatchUid", consumeBatchUid),
                        new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                        new SQLiteParameter("@deviceId", deviceId)
                    ) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"删除券核销恢复记录失败，设备：{deviceId}，批次：{consumeBatchUid}", ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Holds parameterized SQL text only. Each placeholder name must match a parameter supplied by
    /// the matching repository method, or SQLite binds it as NULL or rejects it.
    /// </summary>
    public static class CouponConsumeRecoverySqlBuilder
    {
        public static string BuildInsert()
        {
            return @"INSERT INTO couponConsumeRecovery
(uid, userId, deviceId, cashierUid, tableUid, originalTableStatusUid, couponType, consumeBatchUid, status, operationType, detail, lastError, createdDateTime, updatedDateTime)
VALUES
(@uid, @userId, @deviceId, @cashierUid, @tableUid, @originalTableStatusUid, @couponType, @consumeBatchUid, @status, @operationType, @detail, @lastError, @createdDateTime, @updatedDateTime)";
        }

        public static string BuildMarkConsumed()
        {
            return "UPDATE couponConsumeRecovery SET status = @status, detail = @detail, lastError = @lastError, updatedDateTime = @updatedDateTime WHERE consumeBatchUid = @consumeBatchUid AND userId = @userId AND deviceId = @deviceId";
        }

        public static string BuildMarkOperation()
        {
            return "UPDATE couponConsumeRecovery SET operationType = @operationType, lastError = @lastError, updatedDateTime = @updatedDateTime WHERE uid = @uid AND userId = @userId AND deviceId = @deviceId";
        }

        public static string BuildUpdateDetail()
        {
            return "UPDATE couponConsumeRecovery SET detail = @detail, updatedDateTime = @updatedDateTime WHERE uid = @uid AND userId = @userId AND deviceId = @deviceId";
        }

        public static string BuildTryMarkOperation()
        {
            // The extra operationType = @expectedOperationType condition is what makes
            // TryMarkOperation succeed for only one of several competing callers.
            return "UPDATE couponConsumeRecovery SET operationType = @operationType, lastError = @lastError, updatedDateTime = @updatedDateTime WHERE uid = @uid AND operationType = @expectedOperationType AND userId = @userId AND deviceId = @deviceId";
        }

        public static string BuildGetUnfinished()
        {
            // The two status placeholders are bound to the Consuming and ConsumedPendingCompletion
            // values. Rows in any other status are treated as finished.
            return "SELECT * FROM couponConsumeRecovery WHERE userId = @userId AND deviceId = @deviceId AND status IN (@consuming, @consumedPendingCompletion) ORDER BY updatedDateTime DESC";
        }

        public static string BuildGetByBatchUid()
        {
            return "SELECT * FROM couponConsumeRecovery WHERE consumeBatchUid = @consumeBatchUid AND userId = @userId AND deviceId = @deviceId LIMIT 1";
        }

        public static string BuildGetByUid()
        {
            return "SELECT * FROM couponConsumeRecovery WHERE uid = @uid AND userId = @userId AND deviceId = @deviceId LIMIT 1";
        }

        public static string BuildDeleteByBatchUid()
        {
            return "DELETE FROM couponConsumeRecovery WHERE consumeBatchUid = @consumeBatchUid AND userId = @userId AND deviceId = @deviceId";
        }
    }
}
