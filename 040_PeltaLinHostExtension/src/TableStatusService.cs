/*
 * Stores table statuses in the local tablestatus table through connections from BaseDataService.
 * Every save deletes the row with the same uid and user id and then inserts the full record, so
 * Add behaves as an upsert. The bulk writers SetMarkNo and AddRange run their statements under one
 * transaction. On any exception they log, roll back and return false rather than throwing.
 * IsExistDiffrentData and AddRange's delete option both compare local uids against an incoming
 * list, which is how the initial-scene sync detects and removes rows missing from that list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.HostExtension.Objects;
using System.Data.Common;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension
{
    public partial class TableStatusService : BaseDataService
    {
        #region 扩展方法

        /// <summary>
        /// Builds the twenty parameters the insert in Add needs, in the insert's column order;
        /// Status is stored as a short.
        /// </summary>
        private DbParameter[] CreateParametersForTableStatus(TableStatus status)
        {
            DbParameter[] parameters = {
                                         CreateDbParameter("@userId", status.UserId,false),
                                         CreateDbParameter("@uid", status.Uid,false),
                                         CreateDbParameter("@regionUid", status.RegionUid,false),
                                         CreateDbParameter("@tableUid", status.TableUid,false),
                                         CreateDbParameter("@peopleCount", status.PeopleCount,false),
                                         CreateDbParameter("@childrenCount", status.ChildrenCount,false),
                                         CreateDbParameter("@status", (short)status.Status,false),
                                         CreateDbParameter("@pendingOrderUid", status.PendingOrderUid,false),
                                         CreateDbParameter("@cashierUid", status.CashierUid,false),
                                         CreateDbParameter("@guiders", status.Guiders,false),
                                         CreateDbParameter("@markNo", status.MarkNo,false),
                                         CreateDbParameter("@updatedDateTime", status.UpdatedDateTime,false),
                                         CreateDbParameter("@createdDateTime", status.CreatedDateTime,false),
                                         CreateDbParameter("@customerUid", status.CustomerUid,false),
                                         CreateDbParameter("@remark", status.Remark,false),
                                         CreateDbParameter("@isPrepare", status.IsPrepare,false),
                                         CreateDbParameter("@sourceType", status.SourceType,false),
                                         CreateDbParameter("@sourceUid", status.SourceUid,false),
                                         CreateDbParameter("@sourceNumber", status.SourceNumber,false),
                                         CreateDbParameter("@deposit", status.Deposit,false)
                                     };
            return parameters;
        }

        public IEnumerable<TableStatus> GetTableStatus(int userId)
        {
            List<TableStatus> objects = new List<TableStatus>();
            // Only rows of the given user are returned, each mapped through TableStatus.Create.
            string sql = @"select * from tableStatus where userId = @userId";
            using (var connection = CreateConnection(false))
            {
                var table = connection.GetDataTable(DbProviderFactory, sql, CreateDbParameter("@userId", userId, false));
                objects = table.ToObjects(o => TableStatus.Create(o));
            }

            return objects;
        }

        public TableStatus GetTableStatusByUid(long tableStatusUid)
        {
            TableStatus objects = new TableStatus();
            string sql = @"select * from tableStatus where Uid = @tableStatusUid";
            using (var connection = CreateConnection(false))
            {
                var table = connection.GetDataTable(DbProviderFactory, sql, CreateDbParameter("@tableStatusUid", tableStatusUid, false));
                // The placeholder created above is always replaced: by whatever FirstOrDefault
                // gives, or by null when the table is null.
                objects = table?.FirstOrDefault(o => TableStatus.Create(o));
            }

            return objects;
        }

        public bool Add(TableStatus status)
        {
            using (var connection = CreateConnection(false))
            {
                // Opens its own connection and reports the result of the connection-based Add.
                if (Add(connection, status))
                    return true;

                return false;
            }
        }

        public bool ChangeTable(int userId, long tableUid, long regionUid, long tableStatusUid, long cashierUid, string markNo)
        {
            // Matching on uid or markNo moves every row of this user that shares the mark number
            // together with the named row. For example, uid 12 with markNo A1 also updates rows 13
            // and 14 marked A1.
            string sql = @"update tablestatus set tableUid=@tableUid,regionUid=@regionUid,cashierUid=@cashierUid where (uid=@uid or markNo =@markNo) and userId= @userId ";

            DbParameter[] parameters = {
                                         CreateDbParameter("@uid", tableStatusUid,false),
                                         CreateDbParameter("@regionUid", regionUid,false),
                                         CreateDbParameter("@tableUid", tableUid,false),
                                         CreateDbParameter("@cashierUid", cashierUid, false),
                                         CreateDbParameter("@updatedDateTime", DateTime.Now,false),
                                         CreateDbParameter("@userId", userId,false),
                                         CreateDbParameter("@markNo", markNo,false)
                                     };
            using (var connection = CreateConnection(false))
            {
                return connection.ExecuteNonQuery(sql, parameters) > 0;
            }
        }

        public bool RemoveByUid(int userId, long tableStatusUid, string markNo)
        {
            // Uses the same uid-or-markNo match as ChangeTable, so all of the user's rows sharing
            // the mark number are deleted together; true when any row was removed.
            string sql = @"delete from tablestatus where (uid=@uid or markNo =@markNo) and userId=@userId";
            DbParameter[] parameters = {
                                         CreateDbParameter("@uid", tableStatusUid,false),
                                         CreateDbParameter("@userId", userId,false),
                                        CreateDbParameter("@markNo", markNo,false)
                                     };
            using (var connection = CreateConnection(false))
            {
                return connection.ExecuteNonQuery(sql, parameters) > 0;
            }
        }

        public bool SetMarkNo(IEnumerable<TableStatus> tablesStatus, IEnumerable<long> tableStatusUids, string markNo)
        {
         
            string sql = "update tablestatus set markNo=@markNo where uid=@tableStatusUid";
            using (var connection = CreateConnection(false))
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    // The passed objects get the new markNo before saving and keep it even if the
                    // transaction is rolled back; each is upserted through the connection-based
                    // Add.
                    foreach (var status in tablesStatus)
                    {
                        status.MarkNo = markNo;
                        Add(connection, status);
                    }

                    // tableStatusUids may be null, in which case only the passed objects are
                    // marked; tablesStatus itself must not be null.
                    if(tableStatusUids !=null)
                    {
                        foreach (var uid in tableStatusUids)
                        {
                            transaction.ExecuteNonQuery(sql, CreateDbParameter("@tableStatusUid", uid, false), CreateDbParameter("@markNo", markNo, false));
                        }
                    }

                    // Commit happens only after every upsert and update succeeded; the first
                    // exception triggers Rollback and a false result.
                    transaction.Commit();
                }
                catch (Exception E)
                {
                    LogHelper.LogError("保存TableStatus列表失败！", E);
                    transaction.Rollback();
                   

                    return false;
                }
            }

            return true;
        }

        public List<string> GetMarkNoByTableUid(long tableUid)
        {
            string sql = @"select * from tablestatus where tableUid = @tableUid";
            DataTable table;
            // Returns the mark number of each status row at that table; the result is null if
            // ToObjects gives null.
            using (var connection = CreateConnection(true))
            {
                table = connection.GetDataTable(DbProviderFactory, sql, CreateDbParameter("@tableUid", tableUid, false));
            }

            return table.ToObjects<TableStatus>(true)?.Select(o => o.MarkNo)?.ToList();
        }

        /// <summary>
        /// Runs on the caller's transaction. It links the row named by order.TableStatusUid to the
        /// order's uid and sets its status as an int; true when a row changed.
        /// </summary>
        internal bool UpdateOrderInfo(DbTransaction transaction, PendingOrder order, TableInStatus status)
        {
            string sql = @"update tablestatus set pendingOrderUid=@pendingOrderUid, status=@status where uid =@tableStatusUid;";
            var parameters = new DbParameter[]{
                                     CreateDbParameter("@pendingOrderUid", order.Uid,false),
                                     CreateDbParameter("@status", (int)status,false),
                                     CreateDbParameter("@tableStatusUid", order.TableStatusUid, false)
                                    };
            return transaction.ExecuteNonQuery(sql, parameters) > 0;
        }

        public bool Add(DbConnection conn, TableStatus status)
        {
            // Deleting by uid and user id before inserting turns the insert into an upsert; both
            // statements run on the given connection, and the result reflects only the insert.
            string sqldelete = @"delete from tablestatus where uid =@uid and userId=@userId";
            conn.ExecuteNonQuery(sqldelete, CreateDbParameter("@uid", status.Uid, false), CreateDbParameter("@userId", status.UserId, false));
            string sql = @"INSERT INTO tablestatus (userId,uid,regionUid,tableUid,peopleCount,childrenCount,status,pendingOrderUid,cashierUid,guiders,markNo,updatedDateTime,createdDateTime,customerUid,remark,isPrepare,SourceType,SourceUid,SourceNumber,Deposit) VALUES (@userId,@uid,@regionUid,@tableUid,@peopleCount,@childrenCount,@status,@pendingOrderUid,@cashierUid,@guiders,@markNo,@updatedDateTime,@createdDateTime,@customerUid,@remark,@isPrepare,@SourceType,@SourceUid,@SourceNumber,@Deposit);";
            return conn.ExecuteNonQuery(sql, CreateParametersForTableStatus(status)) > 0;
        }

        public void Add(DbTransaction transaction, TableStatus status)
        {
            // Same upsert as above but on the caller's transaction, with no result reported;
            // failures surface only as exceptions.
            string sqldelete = @"delete from tablestatus where uid =@uid and userId=@userId";
            transaction.ExecuteNonQuery(sqldelete, CreateDbParameter("@uid", status.Uid, false), CreateDbParameter("@userId", status.UserId, false));
            string sql = @"INSERT INTO tablestatus (userId,uid,regionUid,tableUid,peopleCount,childrenCount,status,pendingOrderUid,cashierUid,guiders,markNo,updatedDateTime,createdDateTime,customerUid,remark,isPrepare,SourceType,SourceUid,SourceNumber,Deposit) VALUES (@userId,@uid,@regionUid,@tableUid,@peopleCount,@childrenCount,@status,@pendingOrderUid,@cashierUid,@guiders,@markNo,@updatedDateTime,@createdDateTime,@customerUid,@remark,@isPrepare,@SourceType,@SourceUid,@SourceNumber,@Deposit);";
            transaction.ExecuteNonQuery(sql, CreateParametersForTableStatus(status));
        }


        public bool AddRange(IEnumerable<TableStatus> tablesStatus, bool isDeleteDifferenceData)
        {
            // One connection and a ReadCommitted transaction cover the optional delete and every
            // upsert.
            using (var connection = CreateConnection(false))
            using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                try
                {
                    if (isDeleteDifferenceData)
                    {
                        //删除条件不在uid中的数据
                        string deletesql = "delete from tablestatus where uid not in (" + string.Join(",", tablesStatus.Select(T => T.Uid.ToString()).ToArray()) + ")";
                        // With the flag set, rows whose uid is outside the incoming list are
                        // deleted first. For incoming uids 5 and 7 the statement is "delete from
                        // tablestatus where uid not in (5,7)", and rows 5 and 7 are then each
                        // deleted and reinserted.
                        connection.ExecuteNonQuery(deletesql);
                    }

                    foreach (var status in tablesStatus)
                    {
                        Add(connection, status);
                    }

                    // On success true is returned; any exception is logged, rolled back and
                    // reported as false.
                    transaction.Commit();
                }
                catch (Exception E)
                {
                    LogHelper.LogError("保存TableStatus列表失败！", E);
                    transaction.Rollback();

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 是否存在不同的数据
        /// </summary>
        public bool IsExistDiffrentData(IEnumerable<TableStatus> tableStatuses)
        {
            // A null or empty list returns false without querying, so an empty incoming list never
            // reports differences.
            if (tableStatuses == null || !tableStatuses.Any())
                return false;

            // Builds a NOT IN list from the incoming uids; for example, uids 3 and 8 give "uid not
            // in (3,8)".
            string sql = "select * from tablestatus where uid not in (" + string.Join(",", tableStatuses.Select(T => T.Uid.ToString()).ToArray()) + ")";
            DataTable table;
            using (var connection = CreateConnection(false))
            {
                table = connection.GetDataTable(DbProviderFactory, sql);
            }

            // True when at least one local row lies outside the list; a null table or row
            // collection compares as false.
            return table?.Rows?.Count > 0;
        }

        #endregion
    }
}
