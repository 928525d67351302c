/*
 * Reads and writes rows of the tablestatus table, most of them filtered by userId, on an
 * ISQLExecutor that the caller supplies. That executor can be a plain connection or a transaction,
 * so the sync methods can pass their transaction to AddOrUpdate. syncTableData and AddRange open a
 * connection and begin a transaction, then delete rows and upsert the supplied statuses. They roll
 * back at the first upsert that fails or at any exception, and commit otherwise. AddOrUpdate tries
 * an UPDATE by userId and uid and falls back to an INSERT. The status updates raise rowVersion by
 * one and set updatedDateTime to local time.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    partial class TableStatusClientService : BaseDataService
    {
        /// <summary>
        /// Opens a connection for userId and delegates to the overload below; the connection is
        /// disposed once that call returns.
        /// </summary>
        public bool RemoveByUid(int userId, long tableStatusUid, string markNo)
        {
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                return RemoveByUid(conn, userId, tableStatusUid, markNo);
            }
        }

        public bool RemoveByUid(ISQLExecutor conn, int userId, long tableStatusUid, string markNo)
        {
            // Deletes the row with this uid or any row carrying this mark number, in both cases
            // only for this userId. Returns true when at least one row was deleted.
            string SQL = @"delete from tablestatus where (uid=@uid or markNo =@markNo) and userId=@userId";
            DbParameter[] parameters = new[] {
                    CreateHostDbParameter("@uid", tableStatusUid)
                    ,CreateHostDbParameter("@userId", userId)
                    ,CreateHostDbParameter("@markNo",markNo)
                };
            var result = conn.ExecuteNonQuery(SQL, parameters) > 0;
            return result;
        }

        public bool RemoveByUids(ISQLExecutor conn, IEnumerable<long> tableStatusUids, IEnumerable<string> markNos)
        {
            // Unlike RemoveByUid, this delete has no userId filter, so it matches rows of every
            // user whose uid or mark number is in the lists.
            string SQL = @"delete from tablestatus where ( uid in (@uids) or markNo in (@markNos))";
            DbParameter[] parameters = new[] {
                this.CreateHostDbParameter("@uids",tableStatusUids)
                ,this.CreateHostDbParameter("@markNos", markNos)
                };
            var result = conn.ExecuteNonQuery(SQL, parameters) > 0;
            return result;
        }

        internal void RemoveByTableUid(ISQLExecutor conn, long tableUid)
        {
            // Deletes every status row of the table, and the number of rows affected is ignored.
            conn.ExecuteNonQuery("delete from tableStatus where tableUid=@tableUid", new DbParameter[] {
                CreateHostDbParameter("@tableUid", tableUid)
            });
        }

        /// <summary>
        /// 快速同步桌位数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tableUid"></param>
        /// <param name="tableStatuses"></param>
        /// <returns></returns>
        public bool syncTableData(int userId, long tableUid, IEnumerable<TableStatus> tableStatuses)
        {
            // Replaces all status rows of one table with the given list, in a single transaction
            // opened for userId.
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        string curSQL = @"delete from tablestatus where tableUid=@tableUid";
                        // The delete comes first, so the upserts below write onto a table that has
                        // no rows left for this tableUid. Statuses that still exist under another
                        // tableUid are updated in place.
                        tran.ExecuteNonQuery(curSQL, new DbParameter[] { CreateHostDbParameter("@tableUid", tableUid) });

                        // A null or empty list still commits, which leaves the table with no
                        // status rows and returns true.
                        if (tableStatuses != null && tableStatuses.Any())
                        {
                            foreach (var tableStatus in tableStatuses)
                            {
                                if (!AddOrUpdate(tran, tableStatus))
                                {
                                    // The rollback also undoes the delete above, so the table's
                                    // earlier rows come back.
                                    tran.Rollback();
                                    return false;
                                }
                            }
                        }
                        tran.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and turned into a false return, so callers never
                        // see them thrown.
                        LoggerFactory.GetLogger().Error("保存TableStatus列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 同步客户端数据
        /// </summary>
        /// <param name="isFullSync">是否是全量同步</param>
        /// <param name="tablesStatus"></param>
        /// <param name="DeleteTableStatusUids">删除的uids</param>
        /// <returns></returns>
        public bool AddRange(bool isFullSync, IEnumerable<TableStatus> tablesStatus, IEnumerable<long> DeleteTableStatusUids)
        {
            // Saves statuses sent by a client, on connection 0 and in one transaction. A full sync
            // makes the whole table mirror the list. An incremental sync deletes and upserts only
            // what it is given, and leaves untouched any row currently in the PaidUnUpload status.
            using (var conn = CreateHostConn(0))
            {
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端TableStatus数据"));
                            if (tablesStatus == null)
                            {
                                // Replacing null with an empty list keeps the Select that builds
                                // the uid parameter from throwing.
                                tablesStatus = new List<TableStatus>();
                            }
                            // This delete has no userId filter, so rows of every user that are
                            // absent from the list are removed.
                            string curSQL = @"delete from tablestatus where uid not in (@tableStatusUids)";
                            tran.ExecuteNonQuery(curSQL,
                                 new DbParameter[] { this.CreateHostDbParameter("@tableStatusUids", tablesStatus.Select(i => i.Uid).ToList()) }
                                );
                            foreach (var tableStatus in tablesStatus)
                            {
                                if (!AddOrUpdate(tran, tableStatus))
                                {
                                    tran.Rollback();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // The set is read inside the transaction before any change, and it
                            // guards both the deletes and the upserts below.
                            List<long> paidUnloadUids = GetUidsByPaidUnload(tran);
                            if (DeleteTableStatusUids != null)
                            {
                                // Example: with paid-unuploaded uids {5} and requested deletions
                                // {4, 5}, only row 4 is deleted. The Where is lazy, and the Any
                                // call and the parameter each enumerate it again.
                                DeleteTableStatusUids = DeleteTableStatusUids.Where(i => !paidUnloadUids.Contains(i));
                                if (DeleteTableStatusUids.Any())
                                {
                                    string curSQL = @"delete from tablestatus where uid in (@tableStatusUids)";
                                    tran.ExecuteNonQuery(curSQL, new DbParameter[] { this.CreateHostDbParameter("@tableStatusUids", DeleteTableStatusUids) });
                                }
                            }

                            if (tablesStatus != null && tablesStatus.Any())
                            {
                                foreach (var tableStatus in tablesStatus)
                                {
                                    // Incoming rows for paid-unuploaded uids are skipped, so the
                                    // client cannot overwrite them.
                                    if (paidUnloadUids.Contains(tableStatus.Uid)) continue;
                                    if (!AddOrUpdate(tran, tableStatus))
                                    {
                                        tran.Rollback();
                                        return false;
                                    }
                                }
                            }
                        }
                        tran.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存TableStatus列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 新增或Update
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool AddOrUpdate(ISQLExecutor conn, TableStatus status)
        {
            // The UPDATE matches on userId and uid together. When no row matches, the INSERT below
            // adds one.
            const string sqlUpdate = @"UPDATE tablestatus
   SET regionUid = @regionUid,
       tableUid = @tableUid,
       peopleCount = @peopleCount,
       childrenCount = @childrenCount,
       status = @status,
       pendingOrderUid = @pendingOrderUid,
       cashierUid = @cashierUid,
       openTableCashierUid = @openTableCashierUid,
       guiders = @guiders,
       markNo = @markNo,
       busiCreateDateTime = @busiCreateDateTime,
       updatedDateTime = @updatedDateTime,
       createdDateTime = @createdDateTime,
       customerUid = @customerUid,
       remark = @remark,
       isPrepare = @isPrepare,
       SourceType = @SourceType,
       SourceUid = @SourceUid,
       SourceNumber = @SourceNumber,
       deposit = @deposit,
       depositUid = @depositUid,
       customerCategoryUid = @customerCategoryUid,
       totalAmount = @totalAmount,
       additionalInfo = @additionalInfo,
       rowVersion = @rowVersion,
       groupUid = @groupUid
 WHERE 
       userId = @userId AND 
       uid = @uid";
            const string sqlInsert = @"INSERT INTO tablestatus (userId,uid,groupUid,regionUid,tableUid,peopleCount,childrenCount,status,pendingOrderUid,cashierUid,openTableCashierUid,guiders,markNo,busiCreateDateTime,updatedDateTime,createdDateTime,customerUid,remark,isPrepare,SourceType,SourceUid,SourceNumber,Deposit,rowVersion,depositUid,customerCategoryUid,additionalInfo,totalAmount) VALUES (@userId,@uid,@groupUid,@regionUid,@tableUid,@peopleCount,@childrenCount,@status,@pendingOrderUid,@cashierUid,@openTableCashierUid,@guiders,@markNo,@busiCreateDateTime,@updatedDateTime,@createdDateTime,@customerUid,@remark,@isPrepare,@SourceType,@SourceUid,@SourceNumber,@Deposit,@rowVersion,@depositUid,@customerCategoryUid,@additionalInfo,@totalAmount);";
            // Each statement gets its own freshly built parameter array.
            bool success = conn.ExecuteNonQuery(sqlUpdate, CreateParametersForTableStatus(status)) > 0;
            // Example: for a status with uid 7 that has no row yet, the update affects 0 rows, so
            // the insert runs and its success becomes the result.
            return success ? success : conn.ExecuteNonQuery(sqlInsert, CreateParametersForTableStatus(status)) > 0;
        }

        private DbParameter[] CreateParametersForTableStatus(TableStatus status)
        {
            // The enum status is sent as a short, matching the way GetUidsByPaidUnload compares
            // the status column.
            return new[] {
                CreateHostDbParameter("@userId", status.UserId)
                   , CreateHostDbParameter("@uid", status.Uid)
                   , CreateHostDbParameter("@groupUid", status.GroupUid)
                   , CreateHostDbParameter("@regionUid", status.RegionUid)
                   , CreateHostDbParameter("@tableUid", status.TableUid)
                   , CreateHostDbParameter("@peopleCount", status.PeopleCount)
                   , CreateHostDbParameter("@childrenCount", status.ChildrenCount)
                   , CreateHostDbParameter("@status", (short)status.Status)
                   , CreateHostDbParameter("@pendingOrderUid", status.PendingOrderUid)
                   , CreateHostDbParameter("@cashierUid", status.CashierUid)
                   , CreateHostDbParameter("@openTableCashierUid", status.OpenTableCashierUid)
                   , CreateHostDbParameter("@guiders", status.Guiders)
                   , CreateHostDbParameter("@markNo", status.MarkNo)
                   , CreateHostDbParameter("@busiCreateDateTime", status.BusiCreateDateTime)
                   , CreateHostDbParameter("@updatedDateTime", status.UpdatedDateTime)
                   , CreateHostDbParameter("@createdDateTime", status.CreatedDateTime)
                   , CreateHostDbParameter("@customerUid", status.CustomerUid)
                   , CreateHostDbParameter("@remark", status.Remark)
                   , CreateHostDbParameter("@isPrepare", status.IsPrepare)
                   , CreateHostDbParameter("@sourceType", status.SourceType)
                   , CreateHostDbParameter("@sourceUid", status.SourceUid)
                   , CreateHostDbParameter("@sourceNumber", status.SourceNumber)
                   , CreateHostDbParameter("@deposit", status.Deposit)
                   , CreateHostDbParameter("@depositUid", status.DepositUid)
                   , CreateHostDbParameter("@customerCategoryUid", status.CustomerCategoryUid)
                   , CreateHostDbParameter("@additionalInfo", status.AdditionalInfo)
                   , CreateHostDbParameter("@totalAmount", status.TotalAmount)
                   , CreateHostDbParameter("@rowVersion", status.RowVersion)
                   , CreateHostDbParameter("@groupUid", status.GroupUid)};
        }

        /// <summary>
        /// 获取已经结算的uids
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public List<long> GetUidsByPaidUnload(ISQLExecutor conn)
        {
            // The enum value is cast to short and placed in the SQL as a literal, so this query
            // takes no parameters.
            string SQL = "SELECT uid FROM tableStatus WHERE status=" + (short)TableInStatus.PaidUnUpload;
            DataTable dt = conn.GetDataTable(SQL);
            var ls = dt.ToObjects(row => row.GetValue<long>("uid"));
            // When ToObjects yields null, an empty list is returned instead, so callers can call
            // Contains without a null check.
            return ls ?? new List<long>();
        }

        /// <summary>
        /// 根据mark查询桌位状态
        /// </summary>
        /// <param name="markNo"></param>
        /// <returns></returns>
        internal IEnumerable<long> GetTableStatusUidByMarkNo(ISQLExecutor conn, string markNo)
        {
            // Matches rows of every user that share the mark number.
            string SQL = @"select uid from tablestatus where markno =@markNo";
            DataTable dt = conn.GetDataTable(SQL, new[] {                
                   CreateHostDbParameter("@markNo", markNo)
            });
            return dt.ToObjects(row
                      => row.GetValue<long>("uid"));
        }

        public bool UpdateWithDelPendingOrderUid(ISQLExecutor conn, int userId, long uid, TableInStatus status, string addInfo)
        {
            // Sets the new status and additional info, clears the pending order link, and raises
            // rowVersion by one, for one uid of this user.
            string SQL = @"update tablestatus set status=@status,pendingOrderUid=null,additionalInfo=@addInfo,rowVersion=rowVersion+1,updatedDateTime=@updatedDateTime where userId=@userId and uid=@uid ";
            DbParameter[] parameters = new[] {
                    CreateHostDbParameter("@uid", uid)
                    ,CreateHostDbParameter("@userId", userId)
                    ,CreateHostDbParameter("@status", status)
                    ,CreateHostDbParameter("@addInfo",addInfo)
                    ,CreateHostDbParameter("@updatedDateTime",DateTime.Now)
                };
            // False means that no row matched this userId and uid.
            var result = conn.ExecuteNonQuery(SQL, parameters) > 0;
            return result;
        }

        public bool UpdateStatusByUid(ISQLExecutor conn, int userId, long tableStatusUid, string markNo, TableInStatus status)
        {
            // A null or empty markNo is filtered out, so the mark list is empty and the row is
            // matched by uid alone.
            return UpdateStatusByUids(conn, userId, new[] { tableStatusUid }, (new[] { markNo }).Where(i => string.IsNullOrEmpty(i) == false).ToArray(), status);
        }

        internal bool UpdateStatusByUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids, IEnumerable<string> markNos, TableInStatus status)
        {
            // Every matched row gets the same status and timestamp, and its own rowVersion goes up
            // by one. A null markNos is sent as an empty list.
            string SQL = @"update tablestatus set status=@status,rowVersion=rowVersion+1,updatedDateTime=@updatedDateTime where ( uid in (@uids) or markNo in (@markNos)) and userId=@userId ";
            DbParameter[] parameters = new[] {
                this.CreateHostDbParameter("@uids",tableStatusUids),
                    CreateHostDbParameter("@userId", userId)
                    ,this.CreateHostDbParameter("@markNos",markNos ??new List<string>())
                    ,CreateHostDbParameter("@status",status)
                    ,CreateHostDbParameter("@updatedDateTime",DateTime.Now)
                };
            var result = conn.ExecuteNonQuery(SQL, parameters) > 0;
            return result;
        }

        public TableStatus GetTableStatusByUid(ISQLExecutor conn, int userId, long uid)
        {
            string SQL = @"select * from tableStatus where uid=@uid and userId=@userId";

            DataTable dt = conn.GetDataTable(SQL, new[] {
                   CreateHostDbParameter("@userId", userId)
                   , CreateHostDbParameter("@uid", uid)
            });
            // Maps the first matching row with TableStatus.Create.
            return dt.FirstOrDefault(o => TableStatus.Create(o));
        }

        public List<TableStatus> GetTableStatusByUids(ISQLExecutor conn, int userId, IEnumerable<long> tableStatusUids)
        {

            string SQL = @"select * from tableStatus where uid in (@uids) and userId=@userId";

            DataTable dt = conn.GetDataTable(SQL, new[] {
                   CreateHostDbParameter("@userId", userId)
                   , this.CreateHostDbParameter("@uids", tableStatusUids)
            });

            // The null-conditional makes the result null when the data table itself is null.
            return dt?.ToObjects(o => TableStatus.Create(o));
        }

        public bool hasOrderUnderOrgStatus(ISQLExecutor conn, int userId, long groupUid)
        {
            // Joins each status of the group to pending orders through tableStatusUid, keeping
            // only rows that belong to this userId on both sides.
            string SQL = @"select t.uid,t.groupUid,t.status,t.pendingOrderUid FROM tablestatus t,pendingorder p 
                    WHERE t.userId=p.userId AND t.uid=p.tableStatusUid AND t.userId=@userId AND t.groupUid=@groupUid AND p.userId=@userId";

            DataTable dt = conn.GetDataTable(SQL, new[] {
                   CreateHostDbParameter("@userId", userId)
                   ,CreateHostDbParameter("@groupUid",groupUid)
            });
            var ls = dt.ToObjects(row
                  => new TableStatus()
                  {
                      Status = row.GetValue<TableInStatus>("status"),
                      Uid = row.GetValue<long>("uid"),
                      GroupUid = row.GetValue<long>("groupUid"),
                      PendingOrderUid = row.GetValue<long>("pendingOrderUid")
                  });
            // The mapped objects are used only to count rows: the method returns true when any
            // status in the group has at least one pending order.
            return ls.Any();
        }
    }
}
