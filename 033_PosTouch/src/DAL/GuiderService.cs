/*
 * Reads and writes rows of the SQLite guider table through DBHelper, turning each row into a
 * Guider object and each Guider back into named SQLite parameters. Single-row writes go through
 * ExecuteCommand and report success as at least one affected row, while the batch methods build
 * two dictionaries keyed by UId, one holding command text and one holding parameter arrays, and
 * hand both to ExecTSQL. A guider counts as active when enable is NULL or 1, and logical deletion
 * sets it to -1, so the active filters in the listing, paging and existence queries hide those
 * rows. Most methods log a failure and rethrow it, while IsExistsGuider and GetGuiderNameByUIds
 * catch SQLiteException and return a default instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;

using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;


namespace PosTouch.DAL
{
    /// <summary> 
    /// 导购员数据库访问
    /// </summary>
    internal static class GuiderService
    {
        /// <summary>
        /// 添加新的导购员
        /// </summary>
        internal static bool AddGuider(Guider guider)
        {
            // Inserts one row with every column taken from the guider, uId included, so the caller
            // supplies the key. It returns true when ExecuteCommand reports at least one affected
            // row.
            var flag = false;
            string sql = "INSERT INTO guider (uId, userId, jobNumber, name, tel, createdDatetime, updatedDatetime, enable)" +
                         "VALUES (@uId, @userId, @jobNumber, @name, @tel, @createdDatetime, @updatedDatetime, @enable)";

            try
            {
                SQLiteParameter[] parameters = 
                {
                    new SQLiteParameter("@uId", guider.UId),
                    new SQLiteParameter("@userId", guider.UserId),
                    new SQLiteParameter("@jobNumber", guider.JobNumber),
                    new SQLiteParameter("@name", guider.Name),
                    new SQLiteParameter("@tel", guider.Tel),
                    new SQLiteParameter("@createdDatetime", guider.CreatedDatetime),  
                    new SQLiteParameter("@updatedDatetime", guider.UpdatedDatetime),
                    new SQLiteParameter("@enable", guider.Enable)
                };

                flag = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                // The same log-then-rethrow pattern recurs in the writers and readers below, so
                // callers still receive the exception after it is logged.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 批量添加导购员
        /// </summary>
        internal static bool AddGuiderList(List<Guider> guiderList)
        {
            var flag = false;
            string sql = "INSERT INTO guider (uId, userId, jobNumber, name, tel, createdDatetime, updatedDatetime, enable)" +
                         "VALUES (@uId, @userId, @jobNumber, @name, @tel, @createdDatetime, @updatedDatetime, @enable)";
            // Both maps use the same UId keys, which is how ExecTSQL can pair each command text
            // with its parameter array.
            var sqlCommand = new Dictionary<long, string>();
            var paramList = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long key = 0;
                foreach (var guider in guiderList)
                {
                    key = guider.UId;
                    // A UId that appears twice keeps only its first statement and first parameter
                    // array, and later duplicates are skipped silently. Example: guiders with UIds
                    // 10, 10 and 12 produce entries 10 and 12 only, and the second guider with UId
                    // 10 is never inserted.
                    if (!sqlCommand.ContainsKey(key))
                    {
                        sqlCommand.Add(key, sql);
                    }

                    SQLiteParameter[] parameters = 
                    {
                        new SQLiteParameter("@uId", guider.UId),
                        new SQLiteParameter("@userId", guider.UserId),
                        new SQLiteParameter("@jobNumber", guider.JobNumber),
                        new SQLiteParameter("@name", guider.Name),
                        new SQLiteParameter("@tel", guider.Tel),
                        new SQLiteParameter("@createdDatetime", guider.CreatedDatetime),  
                        new SQLiteParameter("@updatedDatetime", guider.UpdatedDatetime),
                        new SQLiteParameter("@enable", guider.Enable)
                    };

                    if (!paramList.ContainsKey(key))
                    {
                        paramList.Add(key, parameters);
                    }
                }
                // The result is whatever ExecTSQL reports for the whole batch; an empty list hands
                // it two empty maps.
                flag = DBHelper.ExecTSQL(sqlCommand, paramList);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 删除导购员
        /// </summary>
        internal static bool DeleteGuider(Guider guider)
        {
            // Only the UId of the guider is used, and its other fields play no part in the delete.
            return DeleteGuiderByUId(guider.UId);
        }

        /// <summary>
        /// 通过UId删除导购员
        /// </summary>
        internal static bool DeleteGuiderByUId(long uId)
        {
            var flag = false;
            // This is a physical delete that removes the row, unlike LogicDeleteGuiderForBatch,
            // which keeps the row and marks it.
            string sql = "DELETE from guider WHERE UId = @UId";
            try
            {
                SQLiteParameter[] parameters = { new SQLiteParameter("@uId", uId) };
                // True when at least one row matched; an unknown UId returns false without an
                // error.
                flag = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }


        /// <summary>
        /// Marks each listed guider as deleted by setting enable to -1 instead of removing the row.
        /// Because the listing, paging and existence queries accept only enable NULL or 1, these
        /// guiders drop out of them, but GetGuiderByUId and GetGuiderNameByUIds still return them.
        /// </summary>
        internal static bool LogicDeleteGuiderForBatch(List<long> ids)
        {
            var flag = false;

            string sql = "UPDATE guider SET enable = -1 WHERE uId = @uId";
            try
            {
                var sqlList = new Dictionary<long, string>();
                var paramList = new Dictionary<long, SQLiteParameter[]>();
                foreach (var id in ids)
                {
                    // Duplicate ids collapse into one dictionary key, so each id is updated once.
                    if (!sqlList.ContainsKey(id))
                    {
                        sqlList.Add(id, sql);
                    }

                    SQLiteParameter[] parameters = { new SQLiteParameter("@uId", id) };
                    if (!paramList.ContainsKey(id))
                    {
                        paramList.Add(id, parameters);
                    }
                }
                flag = DBHelper.ExecTSQL(sqlList, paramList);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 修改导购员信息
        /// </summary>
        internal static bool ModifyGuider(Guider guider)
        {
            var flag = false;

            // Every column is overwritten, createdDatetime included, so the caller must pass a
            // fully loaded guider; any field left at its default is written to the row as is.
            string sql = "UPDATE guider SET userId = @userId, jobNumber = @jobNumber, name = @name, tel = @tel, " +
                         "createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime, enable = @enable "+
                          "WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parameters = 
                {
                    new SQLiteParameter("@uId", guider.UId),
                    new SQLiteParameter("@userId", guider.UserId),
                    new SQLiteParameter("@jobNumber", guider.JobNumber),
                    new SQLiteParameter("@name", guider.Name),
                    new SQLiteParameter("@tel", guider.Tel),
                    new SQLiteParameter("@createdDatetime", guider.CreatedDatetime),  
                    new SQLiteParameter("@updatedDatetime", guider.UpdatedDatetime),
                    new SQLiteParameter("@enable", guider.Enable)

                };

                // True when a row with this uId exists and was updated; an unknown uId gives
                // false.
                flag = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 批量修改导购员信息
        /// </summary>
        internal static bool ModifyGuiders(List<Guider> guiderList)
        {
            var flag = false;
            string sql = "UPDATE guider SET userId = @userId, jobNumber = @jobNumber, name = @name, tel = @tel, " +
                         "createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime, enable = @enable " +
                         "WHERE uId = @uId";

            var sqlCommand = new Dictionary<long, string>();
            var paramList = new Dictionary<long, SQLiteParameter[]>();


            try
            {
                long key = 0;
                foreach (var guider in guiderList)
                {
                    key = guider.UId;

                    // As in AddGuiderList, only the first guider per UId is kept, so a later
                    // duplicate in the list is ignored rather than applied after the first.
                    if (!sqlCommand.ContainsKey(key))
                    {
                        sqlCommand.Add(key, sql);
                    }

                    SQLiteParameter[] parameters =
                    {
                    new SQLiteParameter("@uId", guider.UId),
                    new SQLiteParameter("@userId", guider.UserId),
                    new SQLiteParameter("@jobNumber", guider.JobNumber),
                    new SQLiteParameter("@name", guider.Name),
                    new SQLiteParameter("@tel", guider.Tel),
                    new SQLiteParameter("@createdDatetime", guider.CreatedDatetime),  
                    new SQLiteParameter("@updatedDatetime", guider.UpdatedDatetime),
                    new SQLiteParameter("@enable", guider.Enable)

                };


                    if (!paramList.ContainsKey(key))
                    {
                        paramList.Add(key, parameters);
                    }
                }

                flag = DBHelper.ExecTSQL(sqlCommand, paramList);

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 查询所有导购员信息
        /// </summary>
        internal static List<Guider> GetAllGuiders(long? productUid)
        {
            // Each row gets a computed GuiderStatus. The subquery counts hangOrderItem rows whose
            // saleGuiderList text contains the guider uid as a substring, and the result is the
            // idle label for a zero count and the in-service label otherwise. Only active guiders,
            // with enable NULL or 1, are listed.
            var sql = @"SELECT *,
                                (CASE (SELECT COUNT(1) FROM hangOrderItem WHERE saleGuiderList LIKE '%' || a.uid || '%') 
                                    WHEN 0 THEN '空闲'   
                                    ELSE  '服务中' END) AS GuiderStatus
                              FROM guider a
                              WHERE (a.enable IS NULL OR a.enable == 1)";
            // With a product, a guider is listed when limitGuideProduct is 0, or when it is 1 and
            // a product rule item for this key has includetype 1. A guider whose limitGuideProduct
            // is NULL matches neither branch and is left out. The product uid is written into the
            // SQL text through ToString.
            if (productUid != null)
            {
                sql = @"SELECT a.*,
                            (CASE (SELECT COUNT(1) FROM hangOrderItem WHERE saleGuiderList LIKE '%' || a.uid || '%') 
                                    WHEN 0 THEN '空闲'   
                                    ELSE  '服务中' END) AS GuiderStatus
                        FROM guider a
                         left join guiderproductselectionruleitem b on a.uid=b.guideruid and b.entitytype='product' and b.entitykey='" + productUid.ToString() + @"'
                        WHERE (a.enable IS NULL OR a.enable == 1) 
                        and (a.limitGuideProduct=0 or (a.limitGuideProduct=1 and (( b.includetype=1 and b.entitytype='product' and b.entitykey='" + productUid.ToString() + @"' ))))";
            }
            // Both queries end inside a WHERE clause, so this filter can be appended with a plain
            // AND. A NULL showInClient counts as shown, and only an explicit 0 hides the guider.
            sql += " and ifnull(a.showInClient,1)!=0  ";
            sql += " ORDER BY a.jobNumber ";

            // The one-argument overload is used here because it is the one that reads the
            // GuiderStatus column produced above.
            return GetGuidersBySql(sql);
        }

        /// <summary>
        /// 分页查询未删除的导购员
        /// </summary>
        internal static IList<Guider> GetGuiderListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            IList<Guider> guiderList = new List<Guider>();
            // The count query uses the same enable filter as the row query, so the total matches
            // the rows being paged. Ordering by uId keeps page boundaries stable from one call to
            // the next.
            string sqlCountRecord = "SELECT COUNT(*) FROM guider WHERE enable IS NULL or enable == @enable";
            string sql = "SELECT * FROM guider WHERE enable IS NULL OR enable == @enable ORDER BY uId";
            SQLiteParameter[] paramValues =  
                                 { 
                                     new SQLiteParameter("enable", 1) 
                                 };

            using (var ts = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, sql, sqlCountRecord, paramValues))
            {
                while (ts.Read())
                {
                    // Rows are mapped with Reader, which leaves GuiderStatus unset because this
                    // query does not produce that column.
                    guiderList.Add(Reader(ts));
                }
            }
            return guiderList;
        }

        /// <summary>
        /// 根据用户UId查询导购员信息（包括已删除和未删除）
        /// </summary>
        internal static Guider GetGuiderByUId(long uId)
        {
            // There is no enable filter here, so logically deleted guiders with enable -1 are
            // returned as well.
            string sql = "SELECT * FROM guider WHERE UId = @UId";
            try
            {
                SQLiteParameter[] paramValues = { new SQLiteParameter("@UId", uId) };
                using (var ts = DBHelper.GetReader(sql, paramValues))
                {
                    // Only the first row is read, and null is returned when no row has this UId.
                    return ts.Read() ? Reader(ts) : null;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        #region 查询出员工绑定的guier的uid

        /// <summary>
        /// 查询出员工绑定的guier的uid
        /// </summary>
        /// <param name="uId">cashier uid</param>
        internal static long GetGuiderBycashierUId(long uId)
        {
            // Finds the guider bound to a cashier through the employee table. Although the join is
            // LEFT, the WHERE condition b.enable==1 requires a matching guider row that is
            // enabled. The condition a.enable != -1 also drops employees whose enable is NULL,
            // because a comparison with NULL is never true.
            string sql = @"SELECT a.guiderUid FROM employee a LEFT JOIN guider b ON a.guiderUid=b.uId WHERE a.cashierUid = @UId AND a.enable != -1 AND b.enable==1";
            try
            {
                SQLiteParameter[] paramValues = { new SQLiteParameter("@UId", uId) };
                using (var ts = DBHelper.GetReader(sql, paramValues))
                {
                    // Returns 0 when no row matches; when several employees match, the first row
                    // read is used.
                    return ts.Read() ? epReader(ts) : 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        #endregion

        #region 导购员查询帮助方法

        private static long epReader(DBThreadDataReader reader)
        {
            // A NULL guiderUid maps to 0, the same value the caller gets when no row is found.
            var uid = (long)0;

            if (DBNull.Value != reader["guiderUid"])
            {
                uid = (long)reader["guiderUid"];
            }
            return uid;
        }

        private static Guider Reader(DBThreadDataReader reader)
        {
            // Each column is read by name and copied only when it is not NULL, so NULL columns
            // leave the Guider defaults in place. The casts expect long for the integer columns
            // and DateTime for the date columns, and any other stored type throws
            // InvalidCastException.
            var guider = new Guider();

            if (DBNull.Value != reader["uId"])
            {
                guider.UId = (long)reader["uId"];
            }
            if (DBNull.Value != reader["userId"])
            {
                guider.UserId = (long)reader["userId"];
            }
            if (DBNull.Value != reader["jobNumber"])
            {
                guider.JobNumber = (string)reader["jobNumber"];
            }
            if (DBNull.Value != reader["name"])
            {
                guider.Name = (string)reader["name"];
            }
            if (DBNull.Value != reader["tel"])
            {
                guider.Tel = (string)reader["tel"];
            }
            if (DBNull.Value != reader["createdDatetime"])
            {
                guider.CreatedDatetime = (DateTime)reader["createdDatetime"];
            }
            if (DBNull.Value != reader["updatedDatetime"])
            {
                guider.UpdatedDatetime = (DateTime)reader["updatedDatetime"];
            }
            if (DBNull.Value != reader["enable"])
            {
                guider.Enable = (long)reader["enable"];
            }
            return guider;
        }

        /// <summary>
        /// 用SQL语句查询导购员
        /// </summary>
        private static List<Guider> GetGuidersBySql(string safeSql)
        {
            // Loads the whole result into a DataTable before mapping it, and binds no parameters,
            // so every value must already be in the SQL text. It reads GuiderStatus, so the query
            // must produce that column, because the DataRow indexer throws ArgumentException for a
            // column the table lacks.
            var guiderList = new List<Guider>();
            try
            {
                using (var dataTable = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        var guider = new Guider();
                        if (DBNull.Value != dr["uId"])
                        {
                            guider.UId = (long)dr["uId"];
                        }
                        if (DBNull.Value != dr["userId"])
                        {
                            guider.UserId = (long)dr["userId"];
                        }
                        if (DBNull.Value != dr["jobNumber"])
                        {
                            guider.JobNumber = (string)dr["jobNumber"];
                        }
                        if (DBNull.Value != dr["name"])
                        {
                            guider.Name = (string)dr["name"];
                        }
                        if (DBNull.Value != dr["tel"])
                        {
                            guider.Tel = (string)dr["tel"];
                        }
                        if (DBNull.Value != dr["createdDatetime"])
                        {
                            guider.CreatedDatetime = (DateTime)dr["createdDatetime"];
                        }
                        if (DBNull.Value != dr["updatedDatetime"])
                        {
                            guider.UpdatedDatetime = (DateTime)dr["updatedDatetime"];
                        }
                        if (DBNull.Value != dr["enable"])
                        {
                            guider.Enable = (long)dr["enable"];
                        }
                        if (DBNull.Value != dr["GuiderStatus"])
                        {
                            guider.GuiderStatus = (string)dr["GuiderStatus"];
                        }
                        guiderList.Add(guider);
                    }
                }

                return guiderList;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 通过SQL语句查询导购员
        /// </summary>
        private static IList<Guider> GetGuidersBySql(string sql, params SQLiteParameter[] paramValues)
        {
            // Uses the same mapping as the overload above but without GuiderStatus, so it suits
            // queries that lack that column; values are bound through paramValues.
            var guiderList = new List<Guider>();
            try
            {
                using (var dataTable = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        var guider = new Guider();
                        if (DBNull.Value != dr["uId"])
                        {
                            guider.UId = (long)dr["uId"];
                        }
                        if (DBNull.Value != dr["userId"])
                        {
                            guider.UserId = (long)dr["userId"];
                        }
                        if (DBNull.Value != dr["jobNumber"])
                        {
                            guider.JobNumber = (string)dr["jobNumber"];
                        }
                        if (DBNull.Value != dr["name"])
                        {
                            guider.Name = (string)dr["name"];
                        }
                        if (DBNull.Value != dr["tel"])
                        {
                            guider.Tel = (string)dr["tel"];
                        }
                        if (DBNull.Value != dr["createdDatetime"])
                        {
                            guider.CreatedDatetime = (DateTime)dr["createdDatetime"];
                        }
                        if (DBNull.Value != dr["updatedDatetime"])
                        {
                            guider.UpdatedDatetime = (DateTime)dr["updatedDatetime"];
                        }
                        if (DBNull.Value != dr["enable"])
                        {
                            guider.Enable = (long)dr["enable"];
                        }
                        guiderList.Add(guider);
                    }
                }

                return guiderList;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        #endregion 


        public static bool IsExistsGuider()
        {
            // Failures are handled differently here: a SQLiteException is logged and the method
            // returns false, while any other exception type still propagates.
            bool flag = false;

            string sql = "SELECT COUNT(1) FROM guider WHERE enable IS NULL OR enable == 1";
            try
            {
                // Counts active guiders only, those with enable NULL or 1.
                flag = DBHelper.GetScalar(sql) > 0;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询是否存在导购员时出错：" + ex.ToString());
            }
            return flag;
        }


        /// <summary>
        /// 通过一组UIds查出它们的名字，用;分隔
        /// </summary>
        public static string GetGuiderNameByUIds(List<long> uids)
        {
            // A null or empty list returns an empty string without touching the database.
            var allNames = "";
            if (uids == null || uids.Count == 0)
            {
                return allNames;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM guider WHERE");
            try
            {
                // Appends one OR condition per uid. Example: uids [5, 7] build "SELECT * FROM
                // guider WHERE uid = 5 or uid = 7 or".
                foreach (long uid in uids)
                {
                    sb.Append(" uid = ");
                    sb.Append(uid);
                    sb.Append(" or");
                }
                // Trims the last three characters, " or", so the example above ends with "uid =
                // 7".
                sb.Length -= 3;
                using (var ts = DBHelper.GetReader(sb.ToString()))
                {
                    // The builder is cleared only after its text has been passed to GetReader, and
                    // it is then reused to collect the output.
                    sb.Remove(0, sb.Length);
                    // There is no enable filter, so deleted guiders are named too. A repeated uid
                    // still yields its row once, and the names follow the order the database
                    // returns, not the order of the list.
                    while (ts.Read())
                    {
                        // Each row adds name/jobNumber followed by ";". Two matches give
                        // "n1/001;n2/002;" before trimming.
                        sb.Append(ts["name"].ToString() + "/" + ts["jobNumber"].ToString());
                        sb.Append(";");
                    }

                    // Drops the final ";". This is skipped when no row matched, which leaves an
                    // empty string.
                    if (sb.Length > 0)
                    {
                        sb.Length -= 1;
                    }
                    allNames = sb.ToString();
                    
                }
            }
            catch (SQLiteException ex)
            {
                // On a SQLiteException the error is logged and nothing gathered so far is
                // returned, because allNames is assigned only after the loop finishes.
                LoggerFactory.GetLogger().ErrorAsync("查询是否存在导购员时出错：" + ex.ToString());
            }
            return allNames;
        }
    }
}
