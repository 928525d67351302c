/*
 * Maps rows of the SQLite table cashierAuth to CashierAuth objects for insert, update, delete and
 * lookup, all through the shared DBHelper. Single-row writes report success when
 * DBHelper.ExecuteCommand says more than zero rows were affected. The list versions pair each SQL
 * string with its parameter array under the same UId key and return DBHelper.ExecTSQL's result.
 * Reads go either through a DBThreadDataReader mapped by Reader, which skips NULL columns, or
 * through a DataTable mapped by GetCashierAuthesBySql, which casts every column directly. Every
 * catch logs the exception text and rethrows, so callers still see the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// Stateless data access for cashierAuth; each call builds its own SQL and parameters and keeps
    /// nothing between calls.
    /// </summary>
    internal static class CashierAuthService
    {
        internal static bool AddCashierAuth(CashierAuth cashierAuth)
        {
            bool ret = false;

            // All seven CashierAuth fields are written, uId included, so the caller supplies the
            // key rather than the database generating it.
            string safeSql = "INSERT INTO cashierAuth (uId, userId, cashierUId, authUId, enable, createdDatetime, updatedDatetime)" +
             		"VALUES (@uId, @userId, @cashierUId, @authUId, @enable, @createdDatetime, @updatedDatetime)";

            try
            {
                SQLiteParameter[] paramValues = new SQLiteParameter[] {	
		    		new SQLiteParameter("@uId", cashierAuth.UId),
		    		new SQLiteParameter("@userId", cashierAuth.UserId),
		    		new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
		    		new SQLiteParameter("@authUId", cashierAuth.AuthUId),
		    		new SQLiteParameter("@enable", cashierAuth.Enable),
		    		new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
		    		new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime)};

                // True only when the insert reports at least one affected row.
                ret = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // The error is logged before rethrowing, so a failed insert both reaches the log
                // and propagates to the caller.
                throw ex;
            }

            return ret;

        }

        internal static bool AddCashierAuthList(List<CashierAuth> cashierAuthList)
        {
            bool ret = false;

            string safeSql = "INSERT INTO cashierAuth (uId, userId, cashierUId, authUId, enable, createdDatetime, updatedDatetime)" +
                 "VALUES (@uId, @userId, @cashierUId, @authUId, @enable, @createdDatetime, @updatedDatetime)";

            // Both dictionaries share the UId as key, so DBHelper.ExecTSQL can match each SQL
            // string to its parameters; every entry in d holds the same INSERT text.
            Dictionary<long, string> d = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> parm = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long keyIndex = 0;
                // Duplicate UIds keep only the first object: for UIds 5, 7, 5 the dictionaries get
                // keys 5 and 7, and the second object with UId 5 is silently dropped.
                foreach (CashierAuth cashierAuth in cashierAuthList)
                {
                    keyIndex = cashierAuth.UId;
                    if (!d.ContainsKey(keyIndex)) { d.Add(keyIndex, safeSql); }

                    SQLiteParameter[] paramValues = new SQLiteParameter[] {	
		    		new SQLiteParameter("@uId", cashierAuth.UId),
		    		new SQLiteParameter("@userId", cashierAuth.UserId),
		    		new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
		    		new SQLiteParameter("@authUId", cashierAuth.AuthUId),
		    		new SQLiteParameter("@enable", cashierAuth.Enable),
		    		new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
		    		new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime) };

                    if (!parm.ContainsKey(keyIndex)) { parm.Add(keyIndex, paramValues); }
                }
                // With an empty list both dictionaries are empty when handed over, so the result
                // for that case depends on DBHelper.ExecTSQL.
                ret = DBHelper.ExecTSQL(d, parm);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return ret;

        }

        internal static bool DeleteCashierAuth(CashierAuth cashierAuth)
        {
            // Only the UId of the object is used; its other fields play no part in choosing the
            // row.
            return DeleteCashierAuthByUId(cashierAuth.UId);
        }

        /// <summary>
        /// Returns false when no row has that UId, so a missing row and a successful no-op look the
        /// same to callers.
        /// </summary>
        internal static bool DeleteCashierAuthByUId(long uId)
        {
            bool ret = false;

            string safeSql = "DELETE from cashierAuth WHERE UId = @UId";

            try
            {
                SQLiteParameter[] paramValues = new SQLiteParameter[] { new SQLiteParameter("@uId", uId) };
                ret = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return ret;
        }

        internal static bool ModifyCashierAuth(CashierAuth cashierAuth)
        {
            bool ret = false;

            // Every column except the key is overwritten, createdDatetime included, so callers
            // must pass the original creation time to keep it.
            string safeSql = "UPDATE cashierAuth SET userId = @userId, cashierUId = @cashierUId, authUId = @authUId, enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId" ;
            try
            {
                SQLiteParameter[] paramValues = new SQLiteParameter[] {	
		    		new SQLiteParameter("@uId", cashierAuth.UId),
		    		new SQLiteParameter("@userId", cashierAuth.UserId),
		    		new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
		    		new SQLiteParameter("@authUId", cashierAuth.AuthUId),
		    		new SQLiteParameter("@enable", cashierAuth.Enable),
		    		new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
		    		new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime)};

                // False when no row matched the uId, since the UPDATE then affects zero rows.
                ret = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return ret;

        }

        internal static bool ModifyCashierAuths(List<CashierAuth> cashierAuthList)
        {
            bool ret = false;

            string safeSql = "UPDATE cashierAuth SET userId = @userId, cashierUId = @cashierUId, authUId = @authUId, enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            // Same keying as AddCashierAuthList: one UPDATE string and one parameter array per
            // distinct UId, first occurrence wins.
            Dictionary<long, string> d = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> parm = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long keyIndex = 0;
                foreach (CashierAuth cashierAuth in cashierAuthList)
                {
                    keyIndex = cashierAuth.UId;
                    if (!d.ContainsKey(keyIndex)) { d.Add(keyIndex, safeSql); }

                    SQLiteParameter[] paramValues = new SQLiteParameter[] {	
		    		new SQLiteParameter("@uId", cashierAuth.UId),
		    		new SQLiteParameter("@userId", cashierAuth.UserId),
		    		new SQLiteParameter("@cashierUId", cashierAuth.CashierUId),
		    		new SQLiteParameter("@authUId", cashierAuth.AuthUId),
		    		new SQLiteParameter("@enable", cashierAuth.Enable),
		    		new SQLiteParameter("@createdDatetime", cashierAuth.CreatedDatetime),
		    		new SQLiteParameter("@updatedDatetime", cashierAuth.UpdatedDatetime) };

                    if (!parm.ContainsKey(keyIndex)) { parm.Add(keyIndex, paramValues); }
                }
                // The boolean from DBHelper.ExecTSQL is returned as is; it does not report which
                // of the UIds matched a row.
                ret = DBHelper.ExecTSQL(d, parm);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return ret;

        }

        internal static IList<CashierAuth> GetAllCashierAuthes()
        {
            // Goes through the DataTable path, so rows with any NULL column cause an exception
            // here instead of being partly filled.
            return GetCashierAuthesBySql("SELECT * FROM cashierAuth");
        }

        /// <summary>
        /// recordCount is filled in by DBHelper.ExecutePager from countSql, while the returned list
        /// holds only the requested page.
        /// </summary>
        internal static IList<CashierAuth> GetCashierAuthListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            IList<CashierAuth> cashierAuthList = new List<CashierAuth>();

           // Rows whose enable is NULL count as enabled, so both NULL and 1 pass and any other
           // value is left out of the count and the page.
           string countSql = "SELECT COUNT(*) FROM cashierAuth WHERE enable IS NULL or enable == @enable";
           // Ordering by uId keeps page contents stable between calls, so page boundaries do not
           // shift from one request to the next.
           string safeSql = "SELECT * FROM cashierAuth WHERE enable IS NULL OR enable == @enable ORDER BY uId";

           SQLiteParameter[] paramValues = new SQLiteParameter[1];
           paramValues[0] = new SQLiteParameter("enable", 1);
           // The reader is disposed by the using block even if mapping a row throws.
           using (DBThreadDataReader reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, safeSql, countSql, paramValues))
           {
               while (reader.Read())
               {
                   cashierAuthList.Add(Reader(reader));
               }
           }

           return cashierAuthList;
        }

        internal static CashierAuth GetCashierAuthByUId(long uId)
        {
            string safeSql = "SELECT * FROM cashierAuth WHERE UId = @UId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql, new SQLiteParameter("@UId", uId)))
                {
                    // Only the first row is read; if no row has that UId the result is null rather
                    // than an exception.
                    return reader.Read() ? Reader(reader) : null;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Maps the current reader row; a NULL column leaves the matching property at its default,
        /// for example Enable stays 0 when enable is NULL.
        /// </summary>
        private static CashierAuth Reader(DBThreadDataReader reader)
        {
            CashierAuth cashierAuth = new CashierAuth();
            if (reader["uId"] != DBNull.Value)
            {
                // The unboxing cast needs the column to come back as exactly long; another stored
                // type such as a 32-bit integer would throw InvalidCastException.
                cashierAuth.UId = (long)reader["uId"];
            }
            if (reader["userId"] != DBNull.Value)
            {
                cashierAuth.UserId = (long)reader["userId"];
            }
            if (reader["cashierUId"] != DBNull.Value)
            {
                cashierAuth.CashierUId = (long)reader["cashierUId"];
            }
            if (reader["authUId"] != DBNull.Value)
            {
                cashierAuth.AuthUId = (long)reader["authUId"];
            }
            if (reader["enable"] != DBNull.Value)
            {
                cashierAuth.Enable = (long)reader["enable"];
            }
            if (reader["createdDatetime"] != DBNull.Value)
            {
                // The same exact-type rule applies here: the value must arrive as a DateTime, or
                // the cast throws.
                cashierAuth.CreatedDatetime = (DateTime)reader["createdDatetime"];
            }
            if (reader["updatedDatetime"] != DBNull.Value)
            {
                cashierAuth.UpdatedDatetime = (DateTime)reader["updatedDatetime"];
            }
            return cashierAuth;
        }

        /// <summary>
        /// Unlike Reader, this path has no DBNull checks, so any NULL column makes its cast throw
        /// InvalidCastException, which is logged and rethrown.
        /// </summary>
        private static IList<CashierAuth> GetCashierAuthesBySql(string safeSql)
        {
            List<CashierAuth> cashierAuthList = new List<CashierAuth>();
            try
            {
                // The DataTable is disposed after all rows are copied into CashierAuth objects, so
                // the returned list does not depend on it.
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        CashierAuth cashierAuth = new CashierAuth();

                        cashierAuth.UId = (long)row["uId"];
                        cashierAuth.UserId = (long)row["userId"];
                        cashierAuth.CashierUId = (long)row["cashierUId"];
                        cashierAuth.AuthUId = (long)row["authUId"];
                        cashierAuth.Enable = (long)row["enable"];
                        cashierAuth.CreatedDatetime = (DateTime)row["createdDatetime"];
                        cashierAuth.UpdatedDatetime = (DateTime)row["updatedDatetime"];

                        cashierAuthList.Add(cashierAuth);
                    }
                }
                return cashierAuthList;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

        }
        
        /// <summary>
        /// Same mapping as the overload above, with SQL parameters passed through to
        /// DBHelper.GetDataSet.
        /// </summary>
        private static IList<CashierAuth> GetCashierAuthesBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<CashierAuth> cashierAuthList = new List<CashierAuth>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        CashierAuth cashierAuth = new CashierAuth();

                        cashierAuth.UId = (long)row["uId"];
                        cashierAuth.UserId = (long)row["userId"];
                        cashierAuth.CashierUId = (long)row["cashierUId"];
                        cashierAuth.AuthUId = (long)row["authUId"];
                        cashierAuth.Enable = (long)row["enable"];
                        cashierAuth.CreatedDatetime = (DateTime)row["createdDatetime"];
                        cashierAuth.UpdatedDatetime = (DateTime)row["updatedDatetime"];

                        cashierAuthList.Add(cashierAuth);
                    }
                }
                return cashierAuthList;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

        }

        /// <summary>
        /// Removes every authorization row for the given cashier in one statement and returns true
        /// if at least one was deleted; a cashier with no rows gives false.
        /// </summary>
        internal static Boolean DeleteAuthByCashierId(long cashierId)
        {
            Boolean ret = false;
            try
            {
                string safeSql = "DELETE FROM cashierAuth WHERE cashierUId = @CashierUId";
                SQLiteParameter[] paramValues = new SQLiteParameter[] { new SQLiteParameter("@CashierUId", cashierId) };

                ret = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return ret;
        }
    }
}
