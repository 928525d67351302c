/*
 * Persists block records in the blockData table through one shared instance: it inserts a
 * BlockData, updates only its response columns, reads a subset of its columns back, or purges rows
 * by last-update time. AddBlockData and GetBlockData serialize work on the same uid and user
 * through a lock object taken from BusiLocker and released in finally, and open a host connection
 * for the user around the call. The ISQLExecutor overloads use the connection the caller supplies
 * and take no lock. Every write reports success as at least one affected row.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Services;
using PeltaLin.Persistence;
using System.Data.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.DataServices;

namespace PeltaLin.HostExtension.Services
{
    public class BlockDataService : PeltaLin.HostExtension.Common.BaseDataService
    {
        /// <summary>
        /// Created once by the static constructor, so Instance is ready before first use and every
        /// caller shares the same object.
        /// </summary>
        private static BlockDataService instance;
        static BlockDataService()
        {
            instance = new BlockDataService();
        }

        private BlockDataService()
        {

        }

        public static BlockDataService Instance
        {
            get
            {
                return instance;
            }
        }

        public DbParameter[] CreateParameters(PeltaLin.HostExtension.Communication.Common.BlockData data, string suff = "")
        {
            return new[] {
                    CreateHostDbParameter("@uid" + suff, data.Uid),
                    CreateHostDbParameter("@userId" + suff, data.UserId),
                    CreateHostDbParameter("@fromDeviceId" + suff, data.FromDeviceId),
                    CreateHostDbParameter("@toDeviceId" + suff, data.ToDeviceId),
                    CreateHostDbParameter("@srcCommand" + suff, data.SrcCommand),
                    CreateHostDbParameter("@srcAction" + suff, data.SrcAction),
                    CreateHostDbParameter("@srcSequence" + suff, data.SrcSequence),
                    CreateHostDbParameter("@requestData" + suff, data.RequestData),
                    CreateHostDbParameter("@requestDateTime" + suff, data.RequestDateTime),
                    CreateHostDbParameter("@requestState" + suff, data.RequestState),
                    CreateHostDbParameter("@responseData" + suff, data.ResponseData),
                    CreateHostDbParameter("@responseDateTime" + suff, data.ResponseDateTime),
                    CreateHostDbParameter("@responseState" + suff, data.ResponseState),
                    CreateHostDbParameter("@createDateTime" + suff, data.CreateDateTime),
                    CreateHostDbParameter("@updateDateTime" + suff, data.UpdateDateTime)
                };

        }

        public bool Add(ISQLExecutor conn, PeltaLin.HostExtension.Communication.Common.BlockData data)
        {
            // Both timestamps are written onto the caller's object before the insert, so after Add
            // the passed data carries the stored create and update times.
            var now = System.DateTime.Now;
            data.CreateDateTime = now;
            data.UpdateDateTime = now;
            var sql = @"INSERT INTO blockData (uid,userId,fromDeviceId,toDeviceId,srcCommand,srcAction,srcSequence,requestData,requestDateTime,requestState,responseData,responseDateTime,responseState,createDateTime,updateDateTime)
                                  VALUES (@uid,@userId,@fromDeviceId,@toDeviceId,@srcCommand,@srcAction,@srcSequence,@requestData,@requestDateTime,@requestState,@responseData,@responseDateTime,@responseState,@createDateTime,@updateDateTime);";
            return conn.ExecuteNonQuery(sql, this.CreateParameters(data)) > 0;
        }

        /// <summary>
        /// Opens and disposes a connection for blockData.UserId and forwards only the key and
        /// response fields. The lock used by AddBlockData and GetBlockData is not taken here.
        /// </summary>
        public bool UpdateResponse(PeltaLin.HostExtension.Communication.Common.BlockData blockData)
        {
            using (var conn = CreateHostConn(blockData.UserId))
            {
                return UpdateResponse(conn, blockData.UserId, blockData.Uid, blockData.ResponseData, blockData.ResponseDateTime, blockData.ResponseState);
            }
        }

        public bool UpdateResponse(ISQLExecutor conn, int userId, long uid, string responseData, DateTime? responseDateTime, int responseState)
        {
            // Only the response columns and updateDateTime change; the request fields and
            // createDateTime stay as inserted. Both userId and uid must match, so a wrong user
            // updates nothing and the method returns false.
            var now = System.DateTime.Now;
            var sql = @"UPDATE blockData SET responseData=@responseData,responseDateTime=@responseDateTime,responseState=@responseState
                            ,updateDateTime=@updateDateTime WHERE userId=@userId AND uid=@uid ";
            return conn.ExecuteNonQuery(sql, new[] {
                    CreateHostDbParameter("@userId", userId),
                    CreateHostDbParameter("@uid", uid),

                    CreateHostDbParameter("@responseData", responseData),
                    CreateHostDbParameter("@responseState", responseState),
                    CreateHostDbParameter("@responseDateTime", responseDateTime),
                    CreateHostDbParameter("@updateDateTime", now)
                }) > 0;
        }

        public bool Del(ISQLExecutor conn, DateTime updateDateTime)
        {
            // Removes every row whose last update is at or before the cutoff, including rows
            // touched by UpdateResponse. False means no row was old enough.
            var sql = @"DELETE FROM blockData WHERE updateDateTime<=@updateDateTime ";
            return conn.ExecuteNonQuery(sql, new[] {
                    CreateHostDbParameter("@updateDateTime", updateDateTime),
                }) > 0;
        }

        public PeltaLin.HostExtension.Communication.Common.BlockData GetCore(ISQLExecutor conn, long uid, int userId, bool containRequestData)
        {
            // The select leaves out toDeviceId, the request time and state, and all response and
            // timestamp columns, so the returned object carries only these fields. requestData is
            // appended only when containRequestData is true.
            string sql = "SELECT uid,userId,fromDeviceId,srcCommand,srcAction,srcSequence";
            if (containRequestData)
            {
                sql += ",requestData";
            }
            sql += @" FROM blockData WHERE userId=@userId AND uid=@uid ";
            var dataTable = conn.GetDataTable(sql, new[] {
                    CreateHostDbParameter("@userId", userId),
                    CreateHostDbParameter("@uid", uid),
                });
            // The first row, if any, is turned into a BlockData by BlockData.Create.
            return dataTable.FirstOrDefault(o => PeltaLin.HostExtension.Communication.Common.BlockData.Create(o), true);
        }

        public bool AddBlockData(PeltaLin.HostExtension.Communication.Common.BlockData blockData)
        {
            // The lock object is keyed by uid and user, so only calls on the same record wait for
            // each other. exitLockObj in finally pairs with getLockObj even when the insert
            // throws.
            var lockObj = BusiLocker.Instance.getLockObj(BuildLockKey(blockData.Uid, blockData.UserId));
            try
            {
                lock (lockObj)
                {
                    using (var conn = CreateHostConn(blockData.UserId))
                    {
                        return Add(conn, blockData);
                    }
                }
            }
            finally
            {
                BusiLocker.Instance.exitLockObj(lockObj);
            }
        }

        public PeltaLin.HostExtension.Communication.Common.BlockData GetBlockData(long uid, int userId, bool containRequestData = false)
        {
            var lockObj = BusiLocker.Instance.getLockObj(BuildLockKey(uid, userId));
            try
            {
                lock (lockObj)
                {
                    using (var conn = CreateHostConn(userId))
                    {
                        return GetCore(conn, uid, userId, containRequestData);
                    }
                }
            }
            finally
            {
                BusiLocker.Instance.exitLockObj(lockObj);
            }
        }

        /// <summary>
        /// For uid 42 and user 7 the key is "BlockData:42:7". AddBlockData and GetBlockData build
        /// it the same way, so they contend on one lock object.
        /// </summary>
        private string BuildLockKey(long uid, int userId)
        {
            return "BlockData:" + uid + ":" + userId;
        }
    }
}
