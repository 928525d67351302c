/*
 * Reads and writes rows of the SQLite promotionGift table, each mapped to a PromotionGift holding
 * uId, userId, promotionRuleUId and two text columns, basketProductsAndCount and
 * giftProductsAndCount. Inserting, updating or deleting one gift runs a parameterised command
 * through DBHelper.ExecuteCommand and returns true when at least one row changed. The list
 * variants gather one SQL string and one parameter array per distinct UId into two dictionaries
 * for DBHelper.ExecTSQL. Single lookups map the row through a DBThreadDataReader with NULL checks,
 * and whole-table reads map it through a DataTable without them. Mapping uses direct casts, so
 * stored value types must match exactly. Failures are logged and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no state; each method builds its own SQL and parameters and can be called in any
    /// order.
    /// </summary>
    internal static class PromotionGiftService
    {
        #region Add 添加促销赠品

        /// <summary>
        /// 添加促销赠品
        /// </summary>
        /// <returns></returns>
        internal static bool AddPromotionGift(PromotionGift promotionGift)
        {
            // Becomes true only when ExecuteCommand reports at least one affected row; exceptions
            // bypass it.
            var result = false;
            // The order of the five columns must match the VALUES placeholders and the parameter
            // names bound below.
            var strSql =
                "INSERT INTO promotionGift (uId, userId, promotionRuleUId, basketProductsAndCount, giftProductsAndCount)" +
                "VALUES (@uId, @userId, @promotionRuleUId, @basketProductsAndCount, @giftProductsAndCount)";
            try
            {
                // The two text columns are bound as given, so the insert stores their content
                // exactly as the caller formatted it.
                var parms = new[]
                                {
                                    new SQLiteParameter("@uId", promotionGift.UId),
                                    new SQLiteParameter("@userId", promotionGift.UserId),
                                    new SQLiteParameter("@promotionRuleUId",promotionGift.PromotionRuleUId),
                                    new SQLiteParameter("@basketProductsAndCount",promotionGift.BasketProductsAndCount),
                                    new SQLiteParameter("@giftProductsAndCount",promotionGift.GiftProductsAndCount)
                                };
                result = DBHelper.ExecuteCommand(strSql, parms) > 0;
            }
            catch (Exception e)
            {
                // Logs the full exception text, then rethrows it to the caller.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }


        /// <summary>
        /// Inserts several gifts in one call: each distinct UId gets the shared INSERT text and its
        /// own parameter array, and DBHelper.ExecTSQL runs them and supplies the result.
        /// </summary>
        internal static bool AddPromotionGiftList(List<PromotionGift> promotionGiftList)
        {
            var blResult = false;
            var strSql = "INSERT INTO promotionGift (uId, userId, promotionRuleUId, basketProductsAndCount, giftProductsAndCount)" +
                "VALUES (@uId, @userId, @promotionRuleUId, @basketProductsAndCount, @giftProductsAndCount)";

            var promotionGiftDictSql = new Dictionary<long, string>();
            var promotionGiftDictParams = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                var key = 0L;
                foreach (PromotionGift info in promotionGiftList)
                {
                    key = info.UId;

                    // When the same UId appears more than once, the first gift wins. For UIds 2,
                    // 2, 9 only two inserts are built, and the second gift with UId 2 is dropped
                    // without error.
                    if (!promotionGiftDictSql.ContainsKey(key))
                    {
                        promotionGiftDictSql.Add(key, strSql);
                    }

                    var parms = new[]
                                {
                                    new SQLiteParameter("@uId", info.UId),
                                    new SQLiteParameter("@userId", info.UserId),
                                    new SQLiteParameter("@promotionRuleUId",info.PromotionRuleUId),
                                    new SQLiteParameter("@basketProductsAndCount",info.BasketProductsAndCount),
                                    new SQLiteParameter("@giftProductsAndCount",info.GiftProductsAndCount)
                                };
                    // Uses the same guard as above, so the SQL and parameter dictionaries always
                    // share identical keys.
                    if (!promotionGiftDictParams.ContainsKey(key))
                    {
                        promotionGiftDictParams.Add(key, parms);
                    }
                }
                // An empty list passes two empty dictionaries, and the outcome is then decided by
                // ExecTSQL.
                blResult = DBHelper.ExecTSQL(promotionGiftDictSql, promotionGiftDictParams);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return blResult;
        }
        #endregion

        #region Delete 删除促销赠品
        /// <summary>
        /// 删除促销赠品
        /// </summary>
        internal static bool DeletePromotionGift(PromotionGift promotionGift)
        {
            // Only the gift's UId is used; a null gift throws NullReferenceException before any
            // logging happens.
            return PromotionGiftService.DeletePromotionGiftByUId(promotionGift.UId);
        }

        /// <summary>
        /// 根据UID删除促销赠品
        /// </summary>
        internal static bool DeletePromotionGiftByUId(long uId)
        {
            bool result = false;
            string strSql = "DELETE from promotionGift WHERE UId = @UId";
            try
            {
                SQLiteParameter[] parms = new[] { new SQLiteParameter("@uId", uId) };
                // Returns false when no row carries this UId, since nothing was deleted.
                result = DBHelper.ExecuteCommand(strSql, parms) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }
        #endregion

        #region Modify 更新促销赠品
        /// <summary>
        /// 更新促销赠品
        /// </summary>
        /// <returns></returns>
        internal static bool ModifyPromotionGift(PromotionGift promotionGift)
        {
            bool result = false;
            // uId is used only to find the row and is never reassigned; all four other columns are
            // overwritten with the object's current values.
            string strSql = "UPDATE promotionGift SET userId = @userId, promotionRuleUId = @promotionRuleUId, " +
                   "basketProductsAndCount = @basketProductsAndCount, giftProductsAndCount = @giftProductsAndCount " +
                  "WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parms = new[] {
                    new SQLiteParameter("@uId", promotionGift.UId),
                    new SQLiteParameter("@userId", promotionGift.UserId),
                    new SQLiteParameter("@promotionRuleUId",promotionGift.PromotionRuleUId),
                    new SQLiteParameter("@basketProductsAndCount",promotionGift.BasketProductsAndCount),
                   new SQLiteParameter("@giftProductsAndCount",promotionGift.GiftProductsAndCount)
                };
                // False here means the UId matched no row; no insert happens in its place.
                result = DBHelper.ExecuteCommand(strSql, parms) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }

        /// <summary>
        /// Batches updates the same way as AddPromotionGiftList; for a repeated UId only the first
        /// gift's values are applied.
        /// </summary>
        internal static bool ModifyPromotionGifts(List<PromotionGift> promotionGiftList)
        {
            var blResult = false;
            var strSql = "UPDATE promotionGift SET userId = @userId, promotionRuleUId = @promotionRuleUId, " +
                   "basketProductsAndCount = @basketProductsAndCount, giftProductsAndCount = @giftProductsAndCount " +
                  "WHERE uId = @uId";

            var promotionGiftDictSql = new Dictionary<long, string>();
            var promotionGiftDictParams = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                var key = 0L;
                foreach (PromotionGift info in promotionGiftList)
                {
                    key = info.UId;

                    if (!promotionGiftDictSql.ContainsKey(key))
                    {
                        promotionGiftDictSql.Add(key, strSql);
                    }

                    var parms = new[] {
                    new SQLiteParameter("@uId", info.UId),
                    new SQLiteParameter("@userId", info.UserId),
                    new SQLiteParameter("@promotionRuleUId",info.PromotionRuleUId),
                   new SQLiteParameter("@basketProductsAndCount",info.BasketProductsAndCount),
                   new SQLiteParameter("@giftProductsAndCount",info.GiftProductsAndCount)
                };
                    if (!promotionGiftDictParams.ContainsKey(key))
                    {
                        promotionGiftDictParams.Add(key, parms);
                    }
                }
                blResult = DBHelper.ExecTSQL(promotionGiftDictSql, promotionGiftDictParams);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return blResult;
        }
        #endregion

        #region Query 查询促销赠品
        /// <summary>
        /// 获取所有的促销赠品
        /// </summary>
        /// <returns></returns>
        internal static IList<PromotionGift> GetAllPromotionGifts()
        {
            // Reads every row through the DataTable path, where a NULL in any column aborts the
            // whole list.
            string strSql = "SELECT * FROM promotionGift";
            IList<PromotionGift> list = GetPromotionGiftsBySql(strSql);
            return list;
        }

        /// <summary>
        /// 根据促销赠品号查询促销赠品
        /// </summary>
        internal static PromotionGift GetPromotionGiftByUId(long uId)
        {
            // Stays null when no row matches.
            PromotionGift result = null;
            string strSql = "SELECT * FROM promotionGift WHERE UId = @UId";
            try
            {
                SQLiteParameter[] parms = new[] { new SQLiteParameter("@UId", uId) };
                // The reader is disposed on every exit from the block, including when mapping
                // throws.
                using (DBThreadDataReader PromotionGiftReader = DBHelper.GetReader(strSql, parms))
                {
                    // Only the first matching row is mapped.
                    if (PromotionGiftReader.Read())
                    {
                        result = PromotionGiftService.Reader(PromotionGiftReader);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }
        /// <summary>
        /// 读取各个数据表
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static PromotionGift Reader(DBThreadDataReader reader)
        {
            PromotionGift promotionGift = new PromotionGift();

            if (DBNull.Value != reader["uId"])
            {
                // The (long) cast unboxes only an Int64; any other boxed numeric type, even an
                // Int32 holding the same number, throws InvalidCastException.
                promotionGift.UId = (long)reader["uId"];
            }

            if (DBNull.Value != reader["userId"])
            {
                promotionGift.UserId = (long)reader["userId"];
            }

            if (DBNull.Value != reader["promotionRuleUId"])
            {
                promotionGift.PromotionRuleUId = (long)reader["promotionRuleUId"];
            }
            if (DBNull.Value != reader["basketProductsAndCount"])
            {
                // The text is copied as stored; its layout of products and counts is not parsed
                // here.
                promotionGift.BasketProductsAndCount = (string)reader["basketProductsAndCount"];
            }
            if (DBNull.Value != reader["giftProductsAndCount"])
            {
                promotionGift.GiftProductsAndCount = (string)reader["giftProductsAndCount"];
            }

            return promotionGift;
        }

        /// <summary>
        /// Executes the SQL text without parameters, so callers pass only fixed statements such as
        /// the one in GetAllPromotionGifts.
        /// </summary>
        private static IList<PromotionGift> GetPromotionGiftsBySql(string safeSql)
        {
            IList<PromotionGift> promotionGifts = new List<PromotionGift>();
            try
            {

                using (DataTable dataTable = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Neither NULL checks nor conversions are made here. A NULL column casts
                        // DBNull to long or string and throws InvalidCastException, which is
                        // logged and rethrown, so one such row fails the whole read.
                        PromotionGift promotionGift = new PromotionGift();
                        promotionGift.UId = (long)row["uId"];
                        promotionGift.UserId = (long)row["userId"];
                        promotionGift.PromotionRuleUId = (long)row["promotionRuleUId"];
                        promotionGift.BasketProductsAndCount = (string)row["basketProductsAndCount"];
                        promotionGift.GiftProductsAndCount = (string)row["giftProductsAndCount"];
                        promotionGifts.Add(promotionGift);
                    }
                }
                // Returns an empty list, never null, when the table has no rows.
                return promotionGifts;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Uses the same direct-cast mapping as the overload above but binds the supplied
        /// parameters; params allows zero or more of them.
        /// </summary>
        private static IList<PromotionGift> GetPromotionGiftsBySql(string sql, params SQLiteParameter[] paramValues)
        {
            IList<PromotionGift> promotionGifts = new List<PromotionGift>();
            try
            {

                using (DataTable dataTable = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        PromotionGift promotionGift = new PromotionGift();
                        promotionGift.UId = (long)row["uId"];
                        promotionGift.UserId = (long)row["userId"];
                        promotionGift.PromotionRuleUId = (long)row["promotionRuleUId"];
                        promotionGift.BasketProductsAndCount = (string)row["basketProductsAndCount"];
                        promotionGift.GiftProductsAndCount = (string)row["giftProductsAndCount"];
                        promotionGifts.Add(promotionGift);
                    }
                }
                return promotionGifts;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        #endregion
    }
}
