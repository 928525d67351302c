/*
 * Reads and writes rows of the SQLite cashier table, plus one row of cashierExt, and maps them to
 * Cashier and CashierExt objects. Single-row writes build a parameter array and pass it to
 * DBHelper.ExecuteCommand, and they report success when at least one row is affected. Batch writes
 * fill two dictionaries keyed by uId, one holding SQL text and one holding parameters, and hand
 * both to DBHelper.ExecTSQL. Reads either map a DBThreadDataReader through Reader or map a
 * DataTable inline in GetCashiersBySql. Deletion is either physical or logical (enable set to -1),
 * and each query filters on enable in its own way.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;
using System.Data;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    /// <summary>
    /// 收银员服务类
    /// </summary>
    internal static class CashierService
    {
        #region 原子操作
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="cashier"></param>
        internal static bool AddCashier(Cashier cashier)
        {
            // Stays false unless the command reports an affected row; when an exception occurs
            // this return is never reached, because the catch rethrows.
            bool success = false;
            // Every column is supplied by the caller, uId included, so nothing here generates a
            // key; each @name placeholder must match a parameter name in the array below.
            string cmdInsert = "INSERT INTO cashier (uId, userId, jobNumber, name, password, tel, enable, authFrontend, authBackend, createdDatetime, updatedDatetime)VALUES (@uId, @userId, @jobNumber, @name, @password, @tel, @enable, @authFrontend, @authBackend, @createdDatetime, @updatedDatetime)";
            try
            {
                SQLiteParameter[] pars = {
                    new SQLiteParameter("@uId",cashier.UId),
                    new SQLiteParameter("@userId",cashier.UserId),
                    new SQLiteParameter("@jobNumber",cashier.JobNumber),
                    new SQLiteParameter("@name",cashier.Name),
                    new SQLiteParameter("@password",cashier.Password),
                    new SQLiteParameter("@tel",cashier.Tel),
                    new SQLiteParameter("@enable",cashier.Enable),
                    new SQLiteParameter("@authFrontend",cashier.AuthFrontend),
                    new SQLiteParameter("@authBackend",cashier.AuthBackend),
                    new SQLiteParameter("@createdDatetime",cashier.CreatedDatetime),
                    new SQLiteParameter("@updatedDatetime",cashier.UpdatedDatetime)
                };
                // The ExecuteCommand result is treated as an affected-row count: a successful
                // insert of one row gives 1, so true, and 0 gives false.
                success = DBHelper.ExecuteCommand(cmdInsert, pars) > 0;
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                // The logging call is not awaited, so it runs fire-and-forget; the exception then
                // propagates, so callers see a failure instead of a false result.
                throw e;
            }
            return success;
        }

        /// <summary>
        /// 保存一组
        /// </summary>
        /// <param name="cashierList"></param>
        /// <returns></returns>
        internal static bool AddCashierList(List<Cashier> cashierList)
        {
            // Reflects only what ExecTSQL returns for the whole batch, not a per-cashier outcome.
            bool success = false;
            string cmdInsert = "INSERT INTO cashier (uId, userId, jobNumber, name, password, tel, enable, authFrontend, authBackend, createdDatetime, updatedDatetime)VALUES (@uId, @userId, @jobNumber, @name, @password, @tel, @enable, @authFrontend, @authBackend, @createdDatetime, @updatedDatetime)";

            // Keyed by uId so that each statement is paired with its parameter array in parsList
            // under the same key.
            Dictionary<long, string> sqlList = new Dictionary<long, string>();//存放Sql语句组
            Dictionary<long, SQLiteParameter[]> parsList = new Dictionary<long, SQLiteParameter[]>();//存放Sql语句参数组
            try
            {
                // Holds the key of the cashier currently being processed; both dictionaries use
                // it.
                long uId = 0;
                foreach (Cashier item in cashierList)
                {
                    uId = item.UId;
                    // The ContainsKey guard stops Dictionary.Add from throwing ArgumentException
                    // when the list holds two cashiers with the same uId; only the first keeps a
                    // statement.
                    if (!sqlList.ContainsKey(uId))
                    {
                        sqlList.Add(uId, cmdInsert);
                    }

                    // A new array is built for every item, so the arrays stored in parsList never
                    // share parameter objects.
                    SQLiteParameter[] pars = {
                        new SQLiteParameter("@uId",item.UId),
                        new SQLiteParameter("@userId",item.UserId),
                        new SQLiteParameter("@jobNumber",item.JobNumber),
                        new SQLiteParameter("@name",item.Name),
                        new SQLiteParameter("@password",item.Password),
                        new SQLiteParameter("@tel",item.Tel),
                        new SQLiteParameter("@enable",item.Enable),
                        new SQLiteParameter("@authFrontend",item.AuthFrontend),
                        new SQLiteParameter("@authBackend",item.AuthBackend),
                        new SQLiteParameter("@createdDatetime",item.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime",item.UpdatedDatetime)
                    };
                    // Same guard for parameters: given two cashiers with uId 7, only the first
                    // one's values are inserted and the second is dropped without error.
                    if (!parsList.ContainsKey(uId))
                    {
                        parsList.Add(uId, pars);
                    }
                }
                // An empty list leaves both dictionaries empty, and the result is whatever
                // ExecTSQL returns for no statements.
                success = DBHelper.ExecTSQL(sqlList, parsList);
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return success;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="cashier"></param>
        internal static bool DeleteCashier(Cashier cashier)
        {
            // Only UId is read from the object and every other field is ignored; a null cashier
            // throws NullReferenceException here, before any logging happens.
            return DeleteCashierByUId(cashier.UId);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="uId"></param>
        internal static bool DeleteCashierByUId(long uId)
        {
            bool success = false;
            // Removes the row outright, unlike LogicDeleteCashierForBatch, which keeps it and sets
            // enable to -1.
            string cmdDelete = "DELETE from cashier WHERE UId = @UId";
            try
            {
                SQLiteParameter[] pars = {
                    new SQLiteParameter("@uId",uId)
                };
                // Returns false when no row has that uId, since nothing is affected.
                success = DBHelper.ExecuteCommand(cmdDelete, pars) > 0;
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return success;
        }

        /// <summary>
        /// 逻辑删除批量收银员（将状态改为-1）
        /// </summary>
        /// <param name="ids">收银员id集合</param>
        internal static bool LogicDeleteCashierForBatch(List<long> ids)
        {
            bool success = false;
            // Marks the row with enable -1 and keeps it; GetAllCashiers excludes -1, and both the
            // pager and the job-number lookup match only enable 1 (the pager also matches NULL).
            string cmdDelete = "UPDATE cashier SET enable = -1 WHERE uId = @uId";
            try
            {
                Dictionary<long, string> sqlList = new Dictionary<long, string>();//存放Sql语句组
                Dictionary<long, SQLiteParameter[]> parsList = new Dictionary<long, SQLiteParameter[]>();//存放Sql语句参数组

                // Repeated ids collapse into one statement through the ContainsKey guards; an id
                // with no matching row updates nothing.
                foreach (long uId in ids)
                {
                    if (!sqlList.ContainsKey(uId))
                    {
                        sqlList.Add(uId, cmdDelete);
                    }
                    SQLiteParameter[] pars ={
                        new SQLiteParameter("@uId",uId)
                    };
                    if (!parsList.ContainsKey(uId))
                    {
                        parsList.Add(uId, pars);
                    }
                }
                // The ids and their parameters go to ExecTSQL as one batch, matched through their
                // shared uId keys.
                success = DBHelper.ExecTSQL(sqlList, parsList);
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return success;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="cashier"></param>
        internal static bool ModifyCashier(Cashier cashier)
        {
            bool success = false;
            // Overwrites every column, createdDatetime included, and uses uId only in the WHERE
            // clause, so the caller must pass the complete record; any field left at its default
            // is written as that default.
            string cmdUpdate = "UPDATE cashier SET userId = @userId, jobNumber = @jobNumber, name = @name, password = @password, tel = @tel, enable = @enable, authFrontend = @authFrontend, authBackend = @authBackend, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";
            try
            {
                SQLiteParameter[] pars = {
                    new SQLiteParameter("@uId",cashier.UId),
                    new SQLiteParameter("@userId",cashier.UserId),
                    new SQLiteParameter("@jobNumber",cashier.JobNumber),
                    new SQLiteParameter("@name",cashier.Name),
                    new SQLiteParameter("@password",cashier.Password),
                    new SQLiteParameter("@tel",cashier.Tel),
                    new SQLiteParameter("@enable",cashier.Enable),
                    new SQLiteParameter("@authFrontend",cashier.AuthFrontend),
                    new SQLiteParameter("@authBackend",cashier.AuthBackend),
                    new SQLiteParameter("@createdDatetime",cashier.CreatedDatetime),
                    new SQLiteParameter("@updatedDatetime",cashier.UpdatedDatetime)
                };

                // False when no row has the given uId, because the UPDATE then affects zero rows.
                success = DBHelper.ExecuteCommand(cmdUpdate, pars) > 0;
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return success;
        }
        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="cashierList">集合</param>
        internal static bool ModifyCashiers(List<Cashier> cashierList)
        {
            bool success = false;
            // Same statement as ModifyCashier, applied once per distinct uId in the list.
            string cmdUpdate = "UPDATE cashier SET userId = @userId, jobNumber = @jobNumber, name = @name, password = @password, tel = @tel, enable = @enable, authFrontend = @authFrontend, authBackend = @authBackend, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            Dictionary<long, string> sqlList = new Dictionary<long, string>();//存放Sql语句组
            Dictionary<long, SQLiteParameter[]> parsList = new Dictionary<long, SQLiteParameter[]>();//存放Sql语句参数组
            try
            {
                long uId = 0;
                foreach (Cashier item in cashierList)
                {
                    uId = item.UId;
                    // As in AddCashierList, the first cashier with a given uId wins and later
                    // duplicates are skipped.
                    if (!sqlList.ContainsKey(uId))
                    {
                        sqlList.Add(uId, cmdUpdate);
                    }

                    SQLiteParameter[] pars = {
                        new SQLiteParameter("@uId",item.UId),
                        new SQLiteParameter("@userId",item.UserId),
                        new SQLiteParameter("@jobNumber",item.JobNumber),
                        new SQLiteParameter("@name",item.Name),
                        new SQLiteParameter("@password",item.Password),
                        new SQLiteParameter("@tel",item.Tel),
                        new SQLiteParameter("@enable",item.Enable),
                        new SQLiteParameter("@authFrontend",item.AuthFrontend),
                        new SQLiteParameter("@authBackend",item.AuthBackend),
                        new SQLiteParameter("@createdDatetime",item.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime",item.UpdatedDatetime)
                    };
                    if (!parsList.ContainsKey(uId))
                    {
                        parsList.Add(uId, pars);
                    }
                }
                // The statements and parameters share uId keys, which is how ExecTSQL can pair
                // them.
                success = DBHelper.ExecTSQL(sqlList, parsList);
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return success;
        }

        /// <summary>
        /// 取所有收银员
        /// </summary>
        internal static IList<Cashier> GetAllCashiers()
        {
            // In SQLite, enable <> -1 evaluates to NULL when enable is NULL, so this query also
            // drops rows whose enable is NULL, while the pager includes them.
            string sql = "SELECT * FROM cashier WHERE enable <> -1";
            // Calls the one-argument overload with literal SQL, so no parameters are bound.
            return GetCashiersBySql(sql);
        }

        /// <summary>
        /// 分页加载收银员
        /// </summary>
        /// <param name="recordCount">记录总数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        internal static IList<Cashier> GetCashierListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            IList<Cashier> cList = new List<Cashier>();
            // The count and the page query use the same filter, so recordCount matches the rows
            // the pages come from; rows with enable -1 or any value other than 1 are excluded.
            string countSql = "SELECT COUNT(*) FROM cashier WHERE enable IS NULL or enable == @enable";
            // ORDER BY uId keeps page boundaries stable between calls; without it, SQLite could
            // return rows in any order.
            string sql = "SELECT * FROM cashier WHERE enable IS NULL OR enable == @enable ORDER BY uId";
            // recordCount is passed by ref so ExecutePager can set it; paging arithmetic happens
            // inside ExecutePager, and the using block disposes the reader after the loop.
            using (DBThreadDataReader reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, sql, countSql, new SQLiteParameter("enable", 1)))
            {
                while (reader.Read())
                {
                    // Each row goes through Reader, so the null and type rules match the
                    // single-row lookups.
                    cList.Add(Reader(reader));
                }
            }
            return cList;
        }
        #endregion

        #region 非原子操作

        /// <summary>
        /// 根据Id取收银员
        /// </summary>
        /// <param name="uId"></param>
        internal static Cashier GetCashierByUId(long uId)
        {
            // No enable filter here, so logically deleted and disabled cashiers are still
            // returned.
            string cmdQuery = "SELECT * FROM cashier WHERE UId = @UId";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(cmdQuery, new SQLiteParameter("@UId", uId)))
                {
                    // Maps only the first row and returns null when nothing matches; the reader is
                    // disposed when the using block exits.
                    return reader.Read() ? Reader(reader) : null;
                }
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 转换数据库中的数据为自定义类
        /// </summary>
        /// <param name="reader"></param>
        private static Cashier Reader(DBThreadDataReader reader)
        {
            // Starts from a default Cashier, so a DBNull column leaves its property at the default
            // value.
            Cashier cashier = new Cashier();
            if (reader["uId"] != System.DBNull.Value)
                cashier.UId = (long)reader["uId"];
            if (reader["userId"] != System.DBNull.Value)
                cashier.UserId = (long)reader["userId"];
            if (reader["jobNumber"] != System.DBNull.Value)
                cashier.JobNumber = (string)reader["jobNumber"];
            if (reader["name"] != System.DBNull.Value)
                cashier.Name = (string)reader["name"];
            if (reader["password"] != System.DBNull.Value)
                cashier.Password = (string)reader["password"];
            if (reader["tel"] != System.DBNull.Value)
                cashier.Tel = (string)reader["tel"];
            // Enable is read as long, which covers the 1 and -1 values the queries in this class
            // filter on.
            if (reader["enable"] != System.DBNull.Value)
                cashier.Enable = (long)reader["enable"];
            // Convert.ToInt32 accepts any numeric storage, so a stored 1 held as Int64 becomes int
            // 1, where a direct cast to int would throw.
            if (reader["authFrontend"] != System.DBNull.Value)
                cashier.AuthFrontend = System.Convert.ToInt32(reader["authFrontend"]);
            if (reader["authBackend"] != System.DBNull.Value)
                cashier.AuthBackend = System.Convert.ToInt32(reader["authBackend"]);
            if (reader["createdDatetime"] != System.DBNull.Value)
                cashier.CreatedDatetime = (System.DateTime)reader["createdDatetime"];
            if (reader["updatedDatetime"] != System.DBNull.Value)
                cashier.UpdatedDatetime = (System.DateTime)reader["updatedDatetime"];

            return cashier;
        }

        /// <summary>
        /// 通过不安全的SQL语句来取收银员
        /// </summary>
        private static IList<Cashier> GetCashiersBySql(string safeSql)
        {
            // Applies the same mapping rules as Reader, but to DataRow instead of a reader; an
            // empty table yields an empty list, never null.
            List<Cashier> listCashiers = new List<Cashier>();
            try
            {
                // The whole result is held in the DataTable before mapping, and the table is
                // disposed once every row has been copied.
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        Cashier cashier = new Cashier();
                        if (row["uId"] != System.DBNull.Value)
                            cashier.UId = (long)row["uId"];
                        if (row["userId"] != System.DBNull.Value)
                            cashier.UserId = (long)row["userId"];
                        if (row["jobNumber"] != System.DBNull.Value)
                            cashier.JobNumber = (string)row["jobNumber"];
                        if (row["name"] != System.DBNull.Value)
                            cashier.Name = (string)row["name"];
                        if (row["password"] != System.DBNull.Value)
                            cashier.Password = (string)row["password"];
                        if (row["tel"] != System.DBNull.Value)
                            cashier.Tel = (string)row["tel"];
                        if (row["enable"] != System.DBNull.Value)
                            cashier.Enable = (long)row["enable"];
                        if (row["authFrontend"] != System.DBNull.Value)
                            cashier.AuthFrontend = System.Convert.ToInt32(row["authFrontend"]);
                        if (row["authBackend"] != System.DBNull.Value)
                            cashier.AuthBackend = System.Convert.ToInt32(row["authBackend"]);
                        if (row["createdDatetime"] != System.DBNull.Value)
                            cashier.CreatedDatetime = (System.DateTime)row["createdDatetime"];
                        if (row["updatedDatetime"] != System.DBNull.Value)
                            cashier.UpdatedDatetime = (System.DateTime)row["updatedDatetime"];
                        listCashiers.Add(cashier);
                    }
                }
                return listCashiers;
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Same mapping as the overload above, but the SQL is sent together with the given
        /// parameters to GetDataSet.
        /// </summary>
        private static IList<Cashier> GetCashiersBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<Cashier> listCashiers = new List<Cashier>();
            try
            {
                // paramValues is passed through unchanged; calling with none behaves like the
                // single-argument overload.
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        Cashier cashier = new Cashier();
                        if (row["uId"] != System.DBNull.Value)
                            cashier.UId = (long)row["uId"];
                        if (row["userId"] != System.DBNull.Value)
                            cashier.UserId = (long)row["userId"];
                        if (row["jobNumber"] != System.DBNull.Value)
                            cashier.JobNumber = (string)row["jobNumber"];
                        if (row["name"] != System.DBNull.Value)
                            cashier.Name = (string)row["name"];
                        if (row["password"] != System.DBNull.Value)
                            cashier.Password = (string)row["password"];
                        if (row["tel"] != System.DBNull.Value)
                            cashier.Tel = (string)row["tel"];
                        if (row["enable"] != System.DBNull.Value)
                            cashier.Enable = (long)row["enable"];
                        if (row["authFrontend"] != System.DBNull.Value)
                            cashier.AuthFrontend = System.Convert.ToInt32(row["authFrontend"]);
                        if (row["authBackend"] != System.DBNull.Value)
                            cashier.AuthBackend = System.Convert.ToInt32(row["authBackend"]);
                        if (row["createdDatetime"] != System.DBNull.Value)
                            cashier.CreatedDatetime = (System.DateTime)row["createdDatetime"];
                        if (row["updatedDatetime"] != System.DBNull.Value)
                            cashier.UpdatedDatetime = (System.DateTime)row["updatedDatetime"];
                        listCashiers.Add(cashier);
                    }
                }
                return listCashiers;
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 根据工号查找收银员
        /// </summary>
        /// <param name="jobNumber">工号</param>
        internal static Cashier GetCashierByJobNumber(string jobNumber)
        {
            // Matches only enable 1, so disabled or logically deleted cashiers are not found; if
            // several rows share a job number, the first row the reader yields is used.
            string cmdQuery = "SELECT * FROM cashier WHERE jobNumber = @jobNumber AND enable = 1";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(cmdQuery, new SQLiteParameter("@jobNumber", jobNumber)))
                {
                    return reader.Read() ? Reader(reader) : null;
                }
            }
            catch (System.Exception e)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync("根据工号获取收银员时出错：" + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 获取收银员扩展信息
        /// </summary>
        /// <param name="cashierUId">收银员uid</param>
        /// <returns></returns>
        internal static CashierExt GetCashierExt(long cashierUId)
        {
            // Starts from a default CashierExt, so the method never returns null; no matching row
            // and a caught error both yield an object.
            CashierExt ent = new CashierExt();
            string cmdSql = "SELECT * FROM cashierExt WHERE cashierUId = @CashierUId";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(cmdSql, new SQLiteParameter("@CashierUId", cashierUId)))
                {
                    if (reader.Read())
                    {
                        ent = new CashierExt();
                        // Every field goes through Convert, so integer or real storage is
                        // accepted; userId is narrowed to int, and a value outside the Int32 range
                        // throws OverflowException.
                        if (reader["cashierUid"] != System.DBNull.Value)
                            ent.CashierUid = System.Convert.ToInt64(reader["cashierUid"]);
                        if (reader["userId"] != System.DBNull.Value)
                            ent.UserId = System.Convert.ToInt32(reader["userId"]);
                        if (reader["lowestDiscount"] != System.DBNull.Value)
                            ent.LowestDiscount = System.Convert.ToInt32(reader["lowestDiscount"]);
                        // The price is converted to decimal whatever numeric type SQLite returned.
                        if (reader["lowestDiscountPrice"] != System.DBNull.Value)
                            ent.LowestDiscountPrice = System.Convert.ToDecimal(reader["lowestDiscountPrice"]);
                        // Only the first matching row is read; any further cashierExt rows for the
                        // same cashier are ignored.
                        if (reader["cancelTicketDaysLimit"] != System.DBNull.Value)
                            ent.CancelTicketDaysLimit = System.Convert.ToInt32(reader["cancelTicketDaysLimit"]);
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException e)
            {
                // SQLite errors are logged and swallowed here, unlike the other methods, which
                // rethrow.
                LoggerFactory.GetLogger().ErrorAsync("获取收银员扩展信息：" + e.ToString());
            }
            catch (System.Exception e)
            {
                // Other exceptions, such as an OverflowException from userId, are swallowed too;
                // ent is then returned with only the fields set before the failure.
                LoggerFactory.GetLogger().ErrorAsync("获取收银员扩展信息：" + e.ToString());
            }
            // Callers cannot tell a missing row, a partial read or an error apart from a real row
            // whose values happen to match the defaults.
            return ent;
        }
        #endregion
    }
}
