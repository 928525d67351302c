/*
 * Reads and writes rows of the promotionProductRedemption table in SQLite and maps them to
 * PromotionProductRedemption objects through DBHelper. Single inserts, updates and deletes each
 * run one parameterized command and succeed when DBHelper.ExecuteCommand returns a count above
 * zero. The list variants collect one command and parameter array per distinct UId and pass them
 * to DBHelper.ExecTSQL. The lookup by UId maps one row through a DBThreadDataReader and a Reader
 * that tolerates NULLs, while the list query maps every DataTable row with no NULL checks. Amounts
 * go through Convert.ToDecimal, and failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using Log = PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /*
    * FileOverview:Defines the methods (Add,List,Modify,Delete) to access the database.
    */
    internal static class PromotionProductRedemptionService
    {
        /// <summary>
        ///     add one message
        /// </summary>
        /// <param name="promotionProductRedemption">Need to added PromotionProductRedemption objete</param>
        /// <returns>Whether the new is successful?</returns>
        internal static bool AddPromotionProductRedemption(
            PromotionProductRedemption promotionProductRedemption)
        {
            bool isSuccess = false;
            // Column and placeholder order match the parameter array below, and
            // RedemptionProductsAndCount is stored as a single string column.
            const string strSql = "INSERT INTO promotionProductRedemption (uId, promotionRuleUId, requireTotalAmount, redemptionPrice, redemptionProductsAndCount, userId)VALUES (@uId, @promotionRuleUId, @requireTotalAmount, @redemptionPrice, @redemptionProductsAndCount, @userId)";
            try
            {
                var paramValues = new[]
                {
                    new SQLiteParameter("@uId", promotionProductRedemption.UId),
                    new SQLiteParameter("@promotionRuleUId", promotionProductRedemption.PromotionRuleUId),
                    new SQLiteParameter("@requireTotalAmount", promotionProductRedemption.RequireTotalAmount),
                    new SQLiteParameter("@redemptionPrice", promotionProductRedemption.RedemptionPrice),
                    new SQLiteParameter("@redemptionProductsAndCount", promotionProductRedemption.RedemptionProductsAndCount),
                    new SQLiteParameter("@userId", promotionProductRedemption.UserId)
                };

                // True only when ExecuteCommand returns a count above zero.
                isSuccess = DBHelper.ExecuteCommand(strSql, paramValues) > 0;
            }
            catch (Exception e)
            {
                // Logged and then rethrown, so a database error reaches the caller as an exception
                // rather than as false.
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return isSuccess;

        }

        /// <summary>
        ///     add batch messages
        /// </summary>
        /// <param name="promotionProductRedemptionList">Need to added PromotionProductRedemption objete list</param>
        /// <returns>Whether the new is successful?</returns>
        internal static bool AddPromotionProductRedemptionList(
            List<PromotionProductRedemption> promotionProductRedemptionList)
        {
            bool isSuccess = false;
            const string strSql = "INSERT INTO promotionProductRedemption (uId, promotionRuleUId, requireTotalAmount, redemptionPrice, redemptionProductsAndCount, userId)VALUES (@uId, @promotionRuleUId, @requireTotalAmount, @redemptionPrice, @redemptionProductsAndCount, @userId)";

            // Both dictionaries share the UId key so ExecTSQL can pair each command with its
            // parameters.
            var execCmdDic = new Dictionary<long, string>();
            var paramValuesDic = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long paramKey = 0;
                foreach (PromotionProductRedemption promotionProductRedemption in promotionProductRedemptionList)
                {
                    // A UId that appears twice keeps the first item; for UIds 3, 3, 9 only two
                    // inserts are queued, the first item 3 and item 9.
                    paramKey = promotionProductRedemption.UId;

                    if (!execCmdDic.ContainsKey(paramKey))
                    {
                        execCmdDic.Add(paramKey, strSql);
                    }

                    var paramValues = new[]
                    {
                        new SQLiteParameter("@uId", promotionProductRedemption.UId),
                        new SQLiteParameter("@promotionRuleUId", promotionProductRedemption.PromotionRuleUId),
                        new SQLiteParameter("@requireTotalAmount", promotionProductRedemption.RequireTotalAmount),
                        new SQLiteParameter("@redemptionPrice", promotionProductRedemption.RedemptionPrice),
                        new SQLiteParameter("@redemptionProductsAndCount", promotionProductRedemption.RedemptionProductsAndCount),
                        new SQLiteParameter("@userId", promotionProductRedemption.UserId)
                    };

                    // Guarded by the same key sequence as execCmdDic, so the two dictionaries hold
                    // the same keys.
                    if (!paramValuesDic.ContainsKey(paramKey))
                    {
                        paramValuesDic.Add(paramKey, paramValues);
                    }
                }

                // The result is ExecTSQL's report for the whole batch; an empty list passes two
                // empty dictionaries.
                isSuccess = DBHelper.ExecTSQL(execCmdDic, paramValuesDic);
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return isSuccess;
        }


        /// <summary>
        ///     delete one PromotionProductRedemption
        /// </summary>
        /// <param name="promotionProductRedemption">Need to added PromotionProductRedemption objete</param>
        /// <returns>Whether the delete is successful?</returns>
        internal static bool DeletePromotionProductRedemption(PromotionProductRedemption promotionProductRedemption)
        {
            // Delegates to the UId overload, and no other property of the object is used.
            return DeletePromotionProductRedemptionByUId(promotionProductRedemption.UId);
        }

        /// <summary>
        ///     delete one PromotionProductRedemption object by uId
        /// </summary>
        /// <param name="uId">uId</param>
        /// <returns>Whether the delete is successful?</returns>
        internal static bool DeletePromotionProductRedemptionByUId(long uId)
        {
            bool isSuccess = false;
            const string strSql = "DELETE from promotionProductRedemption WHERE UId = @UId";
            try
            {
                // A UId with no row gives false.
                var paramValues = new[] { new SQLiteParameter("@uId", uId) };
                isSuccess = DBHelper.ExecuteCommand(strSql, paramValues) > 0;
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return isSuccess;
        }

        /// <summary>
        ///     modify one PromotionProductRedemption object property
        /// </summary>
        /// <param name="promotionProductRedemption">Need to modified PromotionProductRedemption objete</param>
        /// <returns>Whether the modify is successful?</returns>
        internal static bool ModifyPromotionProductRedemption(PromotionProductRedemption promotionProductRedemption)
        {
            bool isSuccess = false;
            // Overwrites every stored column except uId from the object, so properties left unset
            // replace stored values with their defaults.
            const string strSql = "UPDATE promotionProductRedemption SET promotionRuleUId = @promotionRuleUId, requireTotalAmount = @requireTotalAmount, redemptionPrice = @redemptionPrice, redemptionProductsAndCount = @redemptionProductsAndCount, userId = @userId WHERE uId = @uId";
            try
            {
                var paramValues = new[]
                {
                        new SQLiteParameter("@uId", promotionProductRedemption.UId),
                        new SQLiteParameter("@promotionRuleUId", promotionProductRedemption.PromotionRuleUId),
                        new SQLiteParameter("@requireTotalAmount", promotionProductRedemption.RequireTotalAmount),
                        new SQLiteParameter("@redemptionPrice", promotionProductRedemption.RedemptionPrice),
                        new SQLiteParameter("@redemptionProductsAndCount", promotionProductRedemption.RedemptionProductsAndCount),
                        new SQLiteParameter("@userId", promotionProductRedemption.UserId)
                };

                // Returns false when no row has the given uId, because the UPDATE never inserts.
                isSuccess = DBHelper.ExecuteCommand(strSql, paramValues) > 0;

            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return isSuccess;
        }

        /// <summary>
        /// Batch form of ModifyPromotionProductRedemption: one UPDATE per distinct UId, with the
        /// first occurrence kept, all handed to DBHelper.ExecTSQL; exceptions are logged and
        /// rethrown.
        /// </summary>
        internal static bool ModifyPromotionProductRedemptions(
            List<PromotionProductRedemption> promotionProductRedemptionList)
        {
            bool isSuccess = false;
            const string strSql = "UPDATE promotionProductRedemption SET promotionRuleUId = @promotionRuleUId, requireTotalAmount = @requireTotalAmount, redemptionPrice = @redemptionPrice, redemptionProductsAndCount = @redemptionProductsAndCount, userId = @userId WHERE uId = @uId";

            var execCmdDic = new Dictionary<long, string>();
            var paramValuesDic = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long paramKey = 0;
                foreach (PromotionProductRedemption promotionProductRedemption in promotionProductRedemptionList)
                {
                    paramKey = promotionProductRedemption.UId;

                    // The UPDATE text is the same for every entry; only the key and the parameters
                    // differ.
                    if (!execCmdDic.ContainsKey(paramKey))
                    {
                        execCmdDic.Add(paramKey, strSql);
                    }

                    // Built for every item even when its UId is already queued, in which case the
                    // array is discarded below.
                    var paramValues = new[]
                    {
                        new SQLiteParameter("@uId", promotionProductRedemption.UId),
                        new SQLiteParameter("@promotionRuleUId", promotionProductRedemption.PromotionRuleUId),
                        new SQLiteParameter("@requireTotalAmount", promotionProductRedemption.RequireTotalAmount),
                        new SQLiteParameter("@redemptionPrice", promotionProductRedemption.RedemptionPrice),
                        new SQLiteParameter("@redemptionProductsAndCount", promotionProductRedemption.RedemptionProductsAndCount),
                        new SQLiteParameter("@userId", promotionProductRedemption.UserId)
                    };

                    // Later items for an already queued UId are dropped, so their new values are
                    // not written.
                    if (!paramValuesDic.ContainsKey(paramKey))
                    {
                        paramValuesDic.Add(paramKey, paramValues);
                    }
                }

                isSuccess = DBHelper.ExecTSQL(execCmdDic, paramValuesDic);
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return isSuccess;
        }

        /// <summary>
        ///     get messages
        /// </summary>
        /// <returns>all message list </returns>
        internal static IList<PromotionProductRedemption> GetAllPromotionProductRedemptions()
        {
            // Maps through the DataTable path, which has no DBNull checks, so a NULL in any column
            // makes the whole call throw.
            return GetPromotionProductRedemptionsBySql("SELECT * FROM promotionProductRedemption");
        }

        /// <summary>
        ///     get PromotionProductRedemption object by uId
        /// </summary>
        /// <param name="uId">uId</param>
        /// <returns>PromotionProductRedemption object</returns>
        internal static PromotionProductRedemption GetPromotionProductRedemptionByUId(long uId)
        {
            // Unlike the discount lookup, this query has no join, and the row holds every column
            // Reader reads.
            const string safeSql = "SELECT * FROM promotionProductRedemption WHERE UId = @UId";

            try
            {
                using (var dataReader = DBHelper.GetReader(safeSql, new SQLiteParameter("@UId", uId)))
                {
                    // Maps only the first row, and returns null when the UId is not found.
                    return dataReader.Read() ? Reader(dataReader) : null;
                }
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Copies the current row into a new object and leaves a property at its default where its
        /// column is DBNull.
        /// </summary>
        private static PromotionProductRedemption Reader(DBThreadDataReader reader)
        {
            var obj = new PromotionProductRedemption();
            if (DBNull.Value != reader["uId"])
            {
                obj.UId = (long)reader["uId"];
            }

            if (DBNull.Value != reader["promotionRuleUId"])
            {
                obj.PromotionRuleUId = (long)reader["promotionRuleUId"];
            }

            if (DBNull.Value != reader["requireTotalAmount"])
            {
                // Convert.ToDecimal accepts whichever numeric type SQLite returns, so a stored 150
                // read back as long becomes 150m; the id and string columns use exact unboxing
                // casts instead.
                obj.RequireTotalAmount = Convert.ToDecimal(reader["requireTotalAmount"]);
            }

            if (DBNull.Value != reader["redemptionPrice"])
            {
                obj.RedemptionPrice = Convert.ToDecimal(reader["redemptionPrice"]);
            }

            if (DBNull.Value != reader["redemptionProductsAndCount"])
            {
                // Kept as the raw stored string; no parsing of products or counts happens here.
                obj.RedemptionProductsAndCount = (string)reader["redemptionProductsAndCount"];
            }

            if (DBNull.Value != reader["userId"])
            {
                obj.UserId = (long)reader["userId"];
            }
            return obj;
        }

        /// <summary>
        /// An empty table gives an empty list, and no DBNull check is made on any column.
        /// </summary>
        private static IList<PromotionProductRedemption> GetPromotionProductRedemptionsBySql(string safeSql)
        {
            var PromotionProductRedemptions = new List<PromotionProductRedemption>();
            try
            {
                using (DataTable dataTable = DBHelper.GetDataSet(safeSql))
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        var obj = new PromotionProductRedemption();
                        // uId, promotionRuleUId and userId are unboxed straight to long, so they
                        // must come back as 64-bit integers.
                        obj.UId = (long)dr["uId"];
                        obj.PromotionRuleUId = (long)dr["promotionRuleUId"];
                        // Convert.ToDecimal on DBNull throws InvalidCastException, just as the
                        // long casts do.
                        obj.RequireTotalAmount = Convert.ToDecimal(dr["requireTotalAmount"]);
                        obj.RedemptionPrice = Convert.ToDecimal(dr["redemptionPrice"]);
                        obj.RedemptionProductsAndCount = (string)dr["redemptionProductsAndCount"];
                        obj.UserId = (long)dr["userId"];
                        PromotionProductRedemptions.Add(obj);
                    }
                return PromotionProductRedemptions;
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Parameterized overload with the same mapping and NULL behaviour as the one above.
        /// </summary>
        private static IList<PromotionProductRedemption> GetPromotionProductRedemptionsBySql(string sql,
            params SQLiteParameter[] paramValues)
        {
            var PromotionProductRedemptions = new List<PromotionProductRedemption>();
            try
            {
                // paramValues go straight to DBHelper.GetDataSet.
                using (DataTable dataTable = DBHelper.GetDataSet(sql, paramValues))
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        var obj = new PromotionProductRedemption();
                        obj.UId = (long)dr["uId"];
                        obj.PromotionRuleUId = (long)dr["promotionRuleUId"];
                        obj.RequireTotalAmount = Convert.ToDecimal(dr["requireTotalAmount"]);
                        obj.RedemptionPrice = Convert.ToDecimal(dr["redemptionPrice"]);
                        obj.RedemptionProductsAndCount = (string)dr["redemptionProductsAndCount"];
                        obj.UserId = (long)dr["userId"];
                        PromotionProductRedemptions.Add(obj);
                    }
                return PromotionProductRedemptions;
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }
    }
}
