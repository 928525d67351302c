/*
 * Reads and writes rows of the taskRecord table, each holding a user id, task type, task data, an
 * error count and timestamps. Each operation has an overload taking an open ISQLExecutor and one
 * that opens and disposes its own host connection. Apart from Add, which uses the record's user
 * id, these open the connection with user id 0. Rows can have their error count raised or be
 * deleted by id, and are read back by task type.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 任务记录表
    /// </summary>
    public class TaskRecordService : BaseDataService
    {
        /// <summary>
        /// The names match the INSERT in Add; no id parameter is included, so the row id is not
        /// supplied by this service.
        /// </summary>
        public DbParameter[] CreateParameters(TaskRecord data)
        {
            return new DbParameter[]{
                CreateHostDbParameter("@userId", data.UserId),
                CreateHostDbParameter("@taskType", data.TaskType),
                CreateHostDbParameter("@taskData", data.TaskData),
                CreateHostDbParameter("@errorTime", data.ErrorTime),
                CreateHostDbParameter("@updateDateTime", data.UpdateDateTime),
                CreateHostDbParameter("@createDateTime", data.CreateDateTime),
                };
        }


        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Add(TaskRecord data)
        {
            using (var conn = CreateHostConn(data.UserId))
            {
                return Add(conn, data);
            }
        }

        public bool Add(ISQLExecutor conn, TaskRecord data)
        {
            // Both timestamps are written onto the passed record with the same local time before
            // the insert. Returns true when a row was written.
            var now = DateTime.Now;
            data.CreateDateTime = now;
            data.UpdateDateTime = now;
            var sql = @"INSERT INTO taskRecord (userId,taskType,taskData,errorTime,updateDateTime,createDateTime)
                                  VALUES (@userId,@taskType,@taskData,@errorTime,@updateDateTime,@createDateTime);";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }
        /// <summary>
        ///  更新错误次数 +1 
        /// </summary>
        /// <returns></returns>
        public bool UpdateErrorTime(List<long> ids)
        {
            using (var conn = CreateHostConn(0))
            {
                return UpdateErrorTime(conn, ids);
            }
        }

        public bool UpdateErrorTime(ISQLExecutor conn,List<long> ids)
        {
            // Returns true when at least one id matched; updateDateTime is refreshed on every
            // matched row.
            var sql = @"UPDATE taskRecord SET errorTime=errorTime+1,updateDateTime=@updateDateTime WHERE id in (@ids) ";
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@ids", ids), CreateHostDbParameter("@updateDateTime", DateTime.Now)) > 0;
        }

        /// <summary>
        ///  删除
        /// </summary>
        /// <returns></returns>
        public bool Del(List<long> ids)
        {
            using(var conn=CreateHostConn(0))
            {
                return Del(conn, ids);
            }
        }
        public bool Del(ISQLExecutor conn,List<long> ids)
        {
            var sql = @"DELETE FROM taskRecord WHERE id in (@ids) ";
            // Returns false when none of the ids matched a row.
            return conn.ExecuteNonQuery(sql, CreateHostDbParameter("@ids", ids)) > 0;
        }

        public List<TaskRecord> GetList(String taskType)
        {
            using (var conn = CreateHostConn(0))
            {
                return GetList(conn, taskType);
            }
        }

        public List<TaskRecord> GetList(ISQLExecutor conn,string taskType)
        {
            // Rows are mapped with TaskRecord.Create. Every row of the given type is returned,
            // with no filter on user or error count.
            var sql = @"SELECT * FROM taskRecord WHERE taskType=@taskType";
            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@taskType", taskType));
            return dt.ToObjects(o => TaskRecord.Create(o));
        }


    }
}
