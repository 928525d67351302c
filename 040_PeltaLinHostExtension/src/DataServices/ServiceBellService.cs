/*
 * Reads and writes rows of the serviceBell table, each keyed by userId plus uid, where del=1 marks
 * a soft deletion. Methods taking an ISQLExecutor run on the caller's connection or transaction,
 * while GetUids, GetByUidsWithDel and syncCluster open their own connection through
 * CreateHostConn. Add and Update bind their values through CreateParameters, and AddOrUpdate tries
 * Update before Add. syncCluster stores a batch through AddOrUpdate in one transaction, and
 * DeleteByDel later purges soft-deleted rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using PeltaLin.HostExtension.Common;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices
{
    public class ServiceBellService : BaseDataService
    {
        /// <summary>
        /// 构建参数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="suff">后缀</param>
        /// <returns></returns>
        public DbParameter[] CreateParameters(ServiceBell data, string suff = "")
        {
            // Each column gets a parameter named after it plus suff, e.g. suff "_1" gives
            // "@uid_1"; Add and Update pass no suffix, so their SQL uses the plain names.
            return new DbParameter[]{
                CreateHostDbParameter("@uid" + suff, data.Uid, false),
                CreateHostDbParameter("@userId" + suff, data.UserId, false),
                CreateHostDbParameter("@tableStatusUid" + suff, data.TableStatusUid, false),
                CreateHostDbParameter("@tableUid" + suff, data.TableUid, false),
                CreateHostDbParameter("@tableNo" + suff, data.TableNo),
                CreateHostDbParameter("@serviceItems" + suff, data.ServiceItems),
                CreateHostDbParameter("@syncDateTime" + suff, data.SyncDateTime,false),
                CreateHostDbParameter("@createdDateTime" + suff, data.CreatedDateTime, false),
                CreateHostDbParameter("@updatedDateTime" + suff, data.UpdatedDateTime, false),
                CreateHostDbParameter("@del" + suff, data.Del, false),
            };
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Add(ISQLExecutor conn, ServiceBell data,bool updateDateTime=true)
        {
            // With updateDateTime true both stamps get the same instant, written onto the caller's
            // object; with false the object's own stamps are stored unchanged, which is how
            // syncCluster calls it.
            if (updateDateTime)
            {
                var now = DateTime.Now;
                data.CreatedDateTime = now;
                data.UpdatedDateTime = now;
            }
            string sql = @"INSERT INTO serviceBell (uid,userId,tableStatusUid,tableUid,tableNo,serviceItems,syncDateTime,createdDateTime,updatedDateTime,del)
                                  VALUES (@uid,@userId,@tableStatusUid,@tableUid,@tableNo,@serviceItems,@syncDateTime,@createdDateTime,@updatedDateTime,@del);";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Update(ISQLExecutor conn, ServiceBell data,bool updateDateTime=true)
        {
            // Only the updated stamp is refreshed; createdDateTime and del are not in the SET
            // list, so they keep their stored values.
            if (updateDateTime)
            {
                data.UpdatedDateTime=DateTime.Now;
            }
            // Matches on userId and uid without checking del, so a soft-deleted row is still
            // updated and stays deleted; zero rows matched returns false, which AddOrUpdate reads
            // as a missing row.
            string sql = @"UPDATE serviceBell SET tableStatusUid=@tableStatusUid,tableUid=@tableUid,tableNo=@tableNo,serviceItems=@serviceItems,syncDateTime=@syncDateTime,
                   updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid=@uid ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public bool Remove(ISQLExecutor conn, int userId, long uid)
        {
            // The del=0 condition makes a second removal of the same row match nothing and return
            // false; the row stays in the table until DeleteByDel purges it.
            string sql = "UPDATE serviceBell SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid=@uid AND del=0 ";
            return conn.ExecuteNonQuery(sql, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@uid", uid, false),
                CreateHostDbParameter("@updatedDateTime", DateTime.Now, false)
            }) > 0;
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="uids"></param>
        /// <returns></returns>
        public bool Remove(ISQLExecutor conn, int userId, IEnumerable<long> uids)
        {
            // Returns true if at least one listed uid was still live; unknown or already deleted
            // uids are passed over.
            string sql = "UPDATE serviceBell SET del=1,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid in (@uids) and del=0 ";
            return conn.ExecuteNonQuery(sql, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@uids",uids),
                CreateHostDbParameter("@updatedDateTime", DateTime.Now, false)
            }) > 0;
        }

        /// <summary>
        /// 移除删除的
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="updatedDateTime"></param>
        /// <returns></returns>
        public bool DeleteByDel(ISQLExecutor conn, DateTime updatedDateTime)
        {
            // Hard-deletes only rows already soft-deleted whose last change is at or before the
            // cutoff, so a removal newer than updatedDateTime survives; returns false when nothing
            // qualified.
            string sql = "DELETE FROM serviceBell WHERE del=1 and updatedDateTime<=@updatedDateTime ";
            return conn.ExecuteNonQuery(sql, new DbParameter[] {
                CreateHostDbParameter("@updatedDateTime", updatedDateTime, false),
            }) > 0;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public ServiceBell Get(ISQLExecutor conn, int userId, long uid)
        {
            string sql = "SELECT * FROM serviceBell WHERE userId=@userId AND uid=@uid AND del=0 ";
            var dt=conn.GetDataTable(sql, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@uid", uid, false)
            });
            // Maps the first result row through ServiceBell.Create; the query excludes deleted
            // rows, so a soft-deleted uid reads as not found.
            return dt.FirstOrDefault(o => ServiceBell.Create(o));
        }

        /// <summary>
        /// 读取uids
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="uids"></param>
        /// <returns></returns>
        public List<long> GetUids(int userId, List<long> uids,bool containDel=true)
        {
            using (var conn = CreateHostConn(userId))
            {
                string sql = "SELECT uid FROM serviceBell WHERE userId=@userId AND uid in (@uids) ";
                // containDel defaults to true, so uids of soft-deleted rows are returned as well
                // unless false adds the del=0 filter.
                if(!containDel){
                    sql+="and del=0 ";
                }
                var dt = conn.GetDataTable(sql, new DbParameter[] {
                    CreateHostDbParameter("@userId", userId, false),
                    CreateHostDbParameter("@uids", uids),
                });
                return dt.ToObjects<long>(o => o.GetValue("uid", 0L));
            }
        }

        /// <summary>
        /// 保存serviceBell配置
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool AddOrUpdate(ISQLExecutor conn, ServiceBell config,bool updateDateTime=true)
        {
            // Inserts only when Update changed no row; because Update ignores del, an existing
            // soft-deleted uid is overwritten rather than reinserted.
            if(!Update(conn, config,updateDateTime))
            {
                return Add(conn, config,updateDateTime);
            }
            return true;
        }

        /// <summary>
        /// 读取指定时间之后修改的数据
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="userId"></param>
        /// <param name="syncDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <returns></returns>
        public List<ServiceBell> GetListBySyncDateTime(ISQLExecutor conn,int userId, DateTime? syncDateTime,DateTime? endDateTime=null)
        {
            string sql;
            // Without a usable start time (null or MinValue) every live row of the user is
            // returned, a full load.
            if(syncDateTime==null || syncDateTime==DateTime.MinValue){
                sql = "select * from serviceBell where userId=@userId and del=0";
            }else{
                // With a start time the del filter is dropped, so rows soft-deleted after
                // syncDateTime come back too, carrying del=1; e.g. a start of 10:00 and no end
                // returns every row updated after 10:00.
                sql = "select * from serviceBell where userId=@userId and updatedDateTime > @syncDateTime";
            }
            if(endDateTime!=null){
                // The end bound is inclusive and applies in both branches; e.g. a null start with
                // an end of 12:00 gives live rows updated at or before 12:00.
                sql+=" and updatedDateTime <= @endDateTime";
            }
            // All three parameters are always supplied, even ones the chosen SQL text does not
            // reference.
            var dt = conn.GetDataTable(sql,new DbParameter[]{
CreateHostDbParameter("@userId", userId,false),
CreateHostDbParameter("@syncDateTime", syncDateTime,false),
CreateHostDbParameter("@endDateTime", endDateTime,false),
});
            return dt.ToObjects(o => ServiceBell.Create(o));
        }

        /// <summary>
        /// 读取指定的记录，删除的也会返回
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="uids"></param>
        /// <returns></returns>
        public IEnumerable<ServiceBell> GetByUidsWithDel(int userId,IEnumerable<long> uids)
        {
            // Empty or null input returns an empty list without opening a connection.
            if(uids==null || uids.Count()==0){
                return new List<ServiceBell>();
            }
            using(var conn=CreateHostConn(userId))
            {
                string sql = "select * from serviceBell where uid in (@uids) and userId=@userId";
                var dt = conn.GetDataTable(sql, new DbParameter[]{
                    CreateHostDbParameter("@userId", userId, false),
                    CreateHostDbParameter("@uids", uids),
                });
                // A null table gives null, unlike the empty list for empty input, so callers see
                // both.
                if(dt!=null){
                    return dt.ToObjects(o => ServiceBell.Create(o));
                }
                return null;
            }
        }

        /// <summary>
        /// 把PRO端签到到HOST端
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="serviceBells"></param>
        /// <returns></returns>
        public bool syncCluster(int userId, IEnumerable<ServiceBell> serviceBells)
        {
            // An empty or null batch counts as success and opens no connection.
            if (serviceBells == null || !serviceBells.Any())
            {
                return true;
            }

            using (var conn = CreateHostConn(userId))
            {
                // Each AddOrUpdate below runs on this transaction, so the batch is stored all or
                // nothing.
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var serviceBell in serviceBells)
                        {
                            // updateDateTime false keeps the incoming createdDateTime and
                            // updatedDateTime instead of stamping the host's clock.
                            if (!AddOrUpdate(tran, serviceBell, false))
                            {
                                // A row that neither updates nor inserts undoes every row already
                                // written in this batch.
                                tran.Rollback();
                                return false;
                            }
                        }

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged, the whole batch is rolled back and false is
                        // returned instead of rethrowing.
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
        
            return true;
        }
    }
}
