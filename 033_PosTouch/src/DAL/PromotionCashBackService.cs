/*
 * Reads and writes rows of the SQLite table promotionCashBack, turning each row into a
 * PromotionCashBack with long uId, userId and promotionRuleUId values and decimal requireAmount
 * and backAmount values. Single-row writes go through DBHelper.ExecuteCommand and succeed when at
 * least one row changed. List writes gather SQL text and parameters per UId into two dictionaries
 * and pass both to DBHelper.ExecTSQL in one call. Lookups map rows either from a
 * DBThreadDataReader through Reader or from a DataTable inline. Each method that touches the
 * database logs an exception through LoggerFactory and rethrows it to the caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no state: each call builds its own SQL text and parameter array, so the methods can be
    /// called in any order and from any caller without setup.
    /// </summary>
    internal static class PromotionCashBackService
    {
        /// <summary>
        /// 添加PromotionCashBack
        /// </summary>
        internal static bool AddPromotionCashBack(PromotionCashBack promotionCashBack)
        {
            // Stays false unless ExecuteCommand reports a positive affected-row count; on failure
            // the exception is rethrown, so this value is never returned in that case.
            bool Result = false;
            // The column list and the @names must match the parameter array below; renaming a
            // column means changing both places.
            string safeSql = @"INSERT INTO promotionCashBack (uId, userId, promotionRuleUId, requireAmount, backAmount)VALUES (@uId, @userId, @promotionRuleUId, @requireAmount, @backAmount)";

            try
            {
                SQLiteParameter[] parameters = {
                        	new SQLiteParameter("@uId", promotionCashBack.UId),
new SQLiteParameter("@userId", promotionCashBack.UserId),
new SQLiteParameter("@promotionRuleUId", promotionCashBack.PromotionRuleUId),
new SQLiteParameter("@requireAmount", promotionCashBack.RequireAmount),
new SQLiteParameter("@backAmount", promotionCashBack.BackAmount)
                    };

                // Success means the command affected more than zero rows; an insert that affects
                // none returns false instead of throwing.
                Result = (DBHelper.ExecuteCommand(safeSql, parameters) > 0);
            }
            catch (System.Exception ex)
            {
                // The result of ErrorAsync is not awaited, so the rethrow below runs without
                // waiting for the log write to finish.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// Inserts many rows through a single ExecTSQL call. Both dictionaries are keyed by UId, so
        /// a repeated UId keeps only its first item: items with UIds 5, 7, 5 produce entries for 5
        /// and 7, and the second item 5 is never written. An empty list passes two empty
        /// dictionaries on, and the result is whatever ExecTSQL returns.
        /// </summary>
        internal static bool AddPromotionCashBackList(List<PromotionCashBack> promotionCashBackList)
        {
            bool Result = false;
            string safeSql = @"INSERT INTO promotionCashBack (uId, userId, promotionRuleUId, requireAmount, backAmount)VALUES (@uId, @userId, @promotionRuleUId, @requireAmount, @backAmount)";
            // Maps each UId to the shared INSERT text. It is paired by key with paramsDic, so both
            // must end up with the same set of keys.
            Dictionary<long, string> sqlStrDic = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramsDic = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long key = 0;
                foreach (PromotionCashBack promotionCashBack in promotionCashBackList)
                {
                    // UId is the key used to remove duplicates; items that share it collapse into
                    // one statement.
                    key = promotionCashBack.UId;
                    if (!sqlStrDic.ContainsKey(key))
                    {
                        sqlStrDic.Add(key, safeSql);
                    }
                    SQLiteParameter[] parameters = {
	new SQLiteParameter("@uId", promotionCashBack.UId),
new SQLiteParameter("@userId", promotionCashBack.UserId),
new SQLiteParameter("@promotionRuleUId", promotionCashBack.PromotionRuleUId),
new SQLiteParameter("@requireAmount", promotionCashBack.RequireAmount),
new SQLiteParameter("@backAmount", promotionCashBack.BackAmount)
                    };
                    // The first parameter set seen for a UId wins, matching the single SQL entry
                    // added above for that key.
                    if (!paramsDic.ContainsKey(key))
                    {
                        paramsDic.Add(key, parameters);
                    }

                }
                Result = DBHelper.ExecTSQL(sqlStrDic, paramsDic);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }


        /// <summary>
        /// 删除一个PromotionCashBack
        /// </summary>
        internal static bool DeletePromotionCashBack(PromotionCashBack promotionCashBack)
        {
            // Only the UId of the object is used and its other fields are ignored; a null argument
            // throws before the database is touched.
            return DeletePromotionCashBackByUId(promotionCashBack.UId);
        }

        /// <summary>
        /// 通过ID删除PromotionCashBack
        /// </summary>
        internal static bool DeletePromotionCashBackByUId(Int64 uId)
        {
            bool Result = false;
            // Deletes the row whose UId matches; the method returns false when none matched, for
            // example when the UId was already deleted.
            string safeSql = "DELETE from promotionCashBack WHERE UId = @UId";

            try
            {
                SQLiteParameter[] parameters = {
                            new SQLiteParameter("@uId", uId)
                    };

                Result = (DBHelper.ExecuteCommand(safeSql, parameters) > 0);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// 修改一个PromotionCashBack
        /// </summary>
        internal static bool ModifyPromotionCashBack(PromotionCashBack promotionCashBack)
        {
            bool Result = false;
            // Every non-key column is overwritten from the object, so fields left unset on it are
            // written as their default values; uId is used only to find the row.
            string safeSql = "UPDATE promotionCashBack SET userId = @userId, promotionRuleUId = @promotionRuleUId, requireAmount = @requireAmount, backAmount = @backAmount WHERE uId = @uId";

            try
            {
                SQLiteParameter[] parameters = {
                        	new SQLiteParameter("@uId", promotionCashBack.UId),
new SQLiteParameter("@userId", promotionCashBack.UserId),
new SQLiteParameter("@promotionRuleUId", promotionCashBack.PromotionRuleUId),
new SQLiteParameter("@requireAmount", promotionCashBack.RequireAmount),
new SQLiteParameter("@backAmount", promotionCashBack.BackAmount)
                    };

                // Returns false when no row has this uId; the UPDATE never inserts a missing row.
                Result = (DBHelper.ExecuteCommand(safeSql, parameters) > 0);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// Uses the same per-UId batching as AddPromotionCashBackList but with the UPDATE text, so
        /// a repeated UId applies only the first item's values.
        /// </summary>
        internal static bool ModifyPromotionCashBacks(List<PromotionCashBack> promotionCashBackList)
        {
            bool Result = false;
            string safeSql = @"UPDATE promotionCashBack SET userId = @userId, promotionRuleUId = @promotionRuleUId, requireAmount = @requireAmount, backAmount = @backAmount WHERE uId = @uId";
            Dictionary<long, string> sqlStrDic = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramsDic = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long key = 0;
                foreach (PromotionCashBack promotionCashBack in promotionCashBackList)
                {
                    key = promotionCashBack.UId;
                    if (!sqlStrDic.ContainsKey(key))
                    {
                        sqlStrDic.Add(key, safeSql);
                    }
                    SQLiteParameter[] parameters = {
	new SQLiteParameter("@uId", promotionCashBack.UId),
new SQLiteParameter("@userId", promotionCashBack.UserId),
new SQLiteParameter("@promotionRuleUId", promotionCashBack.PromotionRuleUId),
new SQLiteParameter("@requireAmount", promotionCashBack.RequireAmount),
new SQLiteParameter("@backAmount", promotionCashBack.BackAmount)
                    };
                    if (!paramsDic.ContainsKey(key))
                    {
                        paramsDic.Add(key, parameters);
                    }

                }
                Result = DBHelper.ExecTSQL(sqlStrDic, paramsDic);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }




        /// <summary>
        /// 获得所有PromotionCashBack
        /// </summary>
        internal static IList<PromotionCashBack> GetAllPromotionCashBacks()
        {
            string safeSQL = "SELECT * FROM promotionCashBack";

            return GetPromotionCashBacksBySql(safeSQL);
        }

        /// <summary>
        /// 根据id获得一个PromotionCashBack
        /// </summary>
        internal static PromotionCashBack GetPromotionCashBackByUId(Int64 uId)
        {
            string safeSql = "SELECT * FROM promotionCashBack WHERE UId = @UId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql,
                    new SQLiteParameter("@UId", uId)
                    ))
                {
                    // Only the first matching row is read, and null means no row has that UId.
                    if (reader.Read())
                        return Reader(reader);
                    else
                        return null;
                }
            }
            catch (System.Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// 通过SqlReader转换成离线对象
        /// </summary>
        private static PromotionCashBack Reader(DBThreadDataReader reader)
        {
            // Columns holding DBNull are skipped, leaving the property at whatever new
            // PromotionCashBack() set. The (long) unbox needs the value boxed as Int64, while
            // Convert.ToDecimal accepts any numeric storage, such as REAL or INTEGER.
            PromotionCashBack promotionCashBack = new PromotionCashBack();
            if (System.DBNull.Value != reader["uId"])
            {
                promotionCashBack.UId = (long)reader["uId"];
            }
            if (System.DBNull.Value != reader["userId"])
            {
                promotionCashBack.UserId = (long)reader["userId"];
            }
            if (System.DBNull.Value != reader["promotionRuleUId"])
            {
                promotionCashBack.PromotionRuleUId = (long)reader["promotionRuleUId"];
            }
            if (System.DBNull.Value != reader["requireAmount"])
            {
                promotionCashBack.RequireAmount = Convert.ToDecimal(reader["requireAmount"]);
            }
            if (System.DBNull.Value != reader["backAmount"])
            {
                promotionCashBack.BackAmount = Convert.ToDecimal(reader["backAmount"]);
            }
            return promotionCashBack;
        }

        /// <summary>
        /// Unlike Reader, this makes no DBNull checks: a NULL in any column makes the cast or
        /// conversion throw, which is logged and rethrown, and no partial list is returned. An
        /// empty table gives an empty list, never null.
        /// </summary>
        private static IList<PromotionCashBack> GetPromotionCashBacksBySql(string safeSql)
        {
            List<PromotionCashBack> list = new List<PromotionCashBack>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        PromotionCashBack item = new PromotionCashBack();
                        item.UId = (long)dr["uId"];
                        item.UserId = (long)dr["userId"];
                        item.PromotionRuleUId = (long)dr["promotionRuleUId"];
                        item.RequireAmount = Convert.ToDecimal(dr["requireAmount"]);
                        item.BackAmount = Convert.ToDecimal(dr["backAmount"]);
                        list.Add(item);
                    }
                }
                return list;
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same mapping and error handling as the overload above, passing the query
        /// parameters through to DBHelper.GetDataSet.
        /// </summary>
        private static IList<PromotionCashBack> GetPromotionCashBacksBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<PromotionCashBack> list = new List<PromotionCashBack>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        PromotionCashBack item = new PromotionCashBack();
                        item.UId = (long)dr["uId"];
                        item.UserId = (long)dr["userId"];
                        item.PromotionRuleUId = (long)dr["promotionRuleUId"];
                        item.RequireAmount = Convert.ToDecimal(dr["requireAmount"]);
                        item.BackAmount = Convert.ToDecimal(dr["backAmount"]);
                        list.Add(item);
                    }
                }
                return list;
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
