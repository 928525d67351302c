/*
 * Reads and writes rows of the hostMetadata table, where each row ties a record (tableName plus
 * rowUid) to the device, cashier and session that holds it. Rows with lock=false are plain records
 * and rows with lock=true are locks; lockType 1 marks what the comments call a "查看" (view) lock.
 * Most methods take an ISQLExecutor from the caller, so several calls can share one connection or
 * transaction. RemoveLock instead opens its own host connection. Each write reports success as "at
 * least one row affected".
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System.Collections.Generic;
using System.Data.Common;
using PeltaLin.HostExtension.Common;
using System.Data;
using PeltaLin.HostExtension.Communication;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    /// 主机元数据
    /// </summary>
    partial class HostMetadataService : BaseDataService
    {
        public DbParameter[] CreateParameters(HostMetadata data)
        {
            return new DbParameter[]
                    {
                        CreateHostDbParameter("@uid", data.Uid),
                        CreateHostDbParameter("@userId", data.UserId),
                        CreateHostDbParameter("@tableName", data.TableName),
                        CreateHostDbParameter("@rowUid", data.RowUid),
                        CreateHostDbParameter("@rowKey", data.RowKey),
                        CreateHostDbParameter("@deviceId", data.DeviceId),
                        CreateHostDbParameter("@deviceName", data.DeviceName),
                        CreateHostDbParameter("@cashierUid", data.CashierUid),
                        CreateHostDbParameter("@cashierName", data.CashierName),
                        CreateHostDbParameter("@lock", data.Lock),
                        CreateHostDbParameter("@lockType", data.LockType),
                        CreateHostDbParameter("@sessionId", data.SessionId),
                        CreateHostDbParameter("@createdDateTime", data.CreatedDateTime),
                        CreateHostDbParameter("@updatedDateTime", data.UpdatedDateTime)
                    };
        }

        internal bool Add(ISQLExecutor conn, HostMetadata data)
        {
            // The backticks quote the column name lock, which is a reserved word in MySQL syntax.
            string sql = @"INSERT INTO hostMetadata (uid,userId,tableName,rowUid,rowKey,deviceId,deviceName,cashierUid,cashierName,`lock`,lockType,sessionId,createdDateTime,updatedDateTime)
                                  VALUES (@uid,@userId,@tableName,@rowUid,@rowKey,@deviceId,@deviceName,@cashierUid,@cashierName,@lock,@lockType,@sessionId,@createdDateTime,@updatedDateTime);";
            // True only when the insert affected a row.
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        /// <summary>
        /// 移除指定行的非锁定记录
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="tableName"></param>
        /// <param name="rowUids"></param>
        /// <returns></returns>
        internal bool RemoveOneLock(ISQLExecutor conn, int userId, string tableName, IEnumerable<long> rowUids)
        {
            // Only rows with lock=false are deleted, so locks on the same rows survive. The whole
            // rowUids collection is bound as the single @rowUids parameter of the IN list.
            string sql = "DELETE FROM hostMetadata WHERE userId=@userId AND tableName=@tableName AND rowUid in (@rowUids) AND `lock`=@lock";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableName", tableName), CreateHostDbParameter("@rowUids", rowUids),CreateHostDbParameter("@lock",false)) > 0;
        }

        /// <summary>
        /// 按lockType移除主机上对应设备的锁
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="tableName"></param>
        /// <param name="rowUids"></param>
        /// <param name="deviceId"></param>
        /// <param name="lockType"></param>
        /// <param name="isForceUnlock"></param>
        /// <returns></returns>
        internal bool RemovePerLock(ISQLExecutor conn, int userId, string tableName, IEnumerable<long> rowUids, string deviceId,int lockType,bool isForceUnlock)
        {
            string sql = "DELETE FROM hostMetadata WHERE userId=@userId AND tableName=@tableName AND rowUid in (@rowUids) AND `lock`=@lock ";
            // A forced unlock drops the device filter. Locks held by any device on these rows are
            // then removed, not only the caller's.
            if (!isForceUnlock)
            {
                sql += "AND deviceId=@deviceId ";
            }
            // With lockType 1 only view locks are deleted. Any other value deletes locks of every
            // type.
            if (lockType == 1)//清除“查看”锁
            {
                sql += "AND lockType=1 ";
            }
            // @lock is true here, so the plain records that RemoveOneLock targets are never
            // touched. @deviceId is bound even when the SQL has no device filter.
            return conn.ExecuteNonQuery(sql,CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableName", tableName), CreateHostDbParameter("@rowUids", rowUids), CreateHostDbParameter("@deviceId", deviceId), CreateHostDbParameter("@lock", true)) > 0;
        }

        /// <summary>
        /// 移除对应设备的锁
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        internal bool RemoveLock(AsyncUserToken token)
        {
            // Opens its own connection for the token's user, so this delete is not part of any
            // caller transaction. It removes every row for this device and session in any table,
            // whatever the lock flag.
            using (ConnectionWrapper conn = CreateHostConn(token.UserId))
            {
                string sql = "DELETE FROM hostMetadata WHERE userId=@userId AND deviceId=@deviceId AND sessionId=@sessionId ";
                return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@userId", token.UserId), CreateHostDbParameter("@deviceId", token.DeviceId), CreateHostDbParameter("@sessionId", token.SessionId)) > 0;
            }
        }

        /// <summary>
        /// Without containReadLock, view locks (lockType 1) are ignored, so only stronger locks or
        /// plain records are found. If several rows match, the query does not fix which one comes
        /// first.
        /// </summary>
        internal HostMetadata Get(ISQLExecutor conn, int userId, string tableName,long rowUid,bool containReadLock)
        {
            string sql = "SELECT * FROM hostMetadata WHERE userId=@userId AND tableName=@tableName AND rowUid=@rowUid ";
            if (!containReadLock)
            {
                sql += "AND lockType != 1 ";
            }
            DataTable dt = conn.GetDataTable(sql,CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableName", tableName), CreateHostDbParameter("@rowUid", rowUid));
            return dt.FirstOrDefault(o => HostMetadata.Create(o));
        }
        /// <summary>
        /// 获取第一把，其它设备为“查看”的锁
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="tableName"></param>
        /// <param name="rowUids"></param>
        /// <param name="excludeDeviceId"></param>
        /// <returns></returns>
        internal HostMetadata GetFirstReadLock(ISQLExecutor conn, int userId, string tableName, IEnumerable<long> rowUids,
            string excludeDeviceId)
        {
            // LIMIT 1 returns at most one view lock. Rows held by excludeDeviceId are skipped, so
            // the caller learns only whether another device is viewing any of the rows.
            string sql =
                "SELECT * FROM hostMetadata WHERE userId=@userId AND tableName=@tableName AND rowUid in (@rowUids) AND lockType=1 AND deviceId !=@deviceId LIMIT 1";

            DataTable dt = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableName", tableName), CreateHostDbParameter("@deviceId",excludeDeviceId),CreateHostDbParameter("@rowUids", rowUids));

            return dt.FirstOrDefault(o => HostMetadata.Create(o));
        }
        
        /// <summary>
        /// Matches on the row id, not on userId/tableName/rowUid like the other methods.
        /// </summary>
        internal bool UpdateCashier(ISQLExecutor conn, long id, long cashierUid, string cashierName)
        {
            string sql = "UPDATE hostMetadata SET cashierUid=@cashierUid,cashierName=@cashierName WHERE id=@id";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@id", id), CreateHostDbParameter("@cashierUid", cashierUid), CreateHostDbParameter("@cashierName", cashierName)) > 0;
        }


        internal bool UpdateLock(ISQLExecutor conn, HostMetadata data)
        {
            // @deviceId is in both SET and WHERE. The update only changes a lock row that the same
            // device already holds; a row owned by another device is left alone and the method
            // returns false.
            string sql = @"UPDATE hostMetadata SET deviceId=@deviceId,deviceName=@deviceName,cashierUid=@cashierUid,cashierName=@cashierName,updatedDateTime=@updatedDateTime
                            ,`lock`=@lock,lockType=@lockType,sessionId=@sessionId WHERE userId=@userId and tableName=@tableName and rowUid=@rowUid and deviceId=@deviceId ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }
    }
}
