/*
 * Reads and writes rows of the promotionProductDiscount table in SQLite and maps each row to a
 * PromotionProductDiscount object through DBHelper. Single inserts, updates and deletes each run
 * one parameterized command and succeed when DBHelper.ExecuteCommand returns a count above zero.
 * The list variants build one command and one parameter array per distinct UId and pass both
 * dictionaries to DBHelper.ExecTSQL. The lookups by UId and by product read one row through a
 * DBThreadDataReader and the shared Reader mapper, which also picks up the product's sellPrice
 * from a join. The list query maps DataTable rows and fills only the six stored columns, and each
 * method logs an exception's text before rethrowing it.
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
    internal static class PromotionProductDiscountService
    {
        /// <summary>
        ///     add one message
        /// </summary>
        /// <param name="promotionProductDiscount">Need to added PromotionProductDiscount objete</param>
        /// <returns>Whether the new is successful?</returns>
        internal static bool AddPromotionProductDiscount(
            PromotionProductDiscount promotionProductDiscount)
        {
            bool isSuccess = false;
            const string strSql = "INSERT INTO promotionProductDiscount (uId, userId, productUId, discount, promotionRuleUId, promotionProductSelectionRuleUid)VALUES (@uId, @userId, @productUId, @discount, @promotionRuleUId, @promotionProductSelectionRuleUid)";
            try
            {
                // Each parameter name matches a placeholder in strSql one for one, so adding a
                // column means changing the column list, the VALUES list and this array together.
                var paramValues = new[]
                {
                    new SQLiteParameter("@uId", promotionProductDiscount.UId),
                    new SQLiteParameter("@userId", promotionProductDiscount.UserId),
                    new SQLiteParameter("@productUId", promotionProductDiscount.ProductUId),
                    new SQLiteParameter("@discount", promotionProductDiscount.Discount),
                    new SQLiteParameter("@promotionRuleUId", promotionProductDiscount.PromotionRuleUId),
                    new SQLiteParameter("@promotionProductSelectionRuleUid", promotionProductDiscount.PromotionProductSelectionRuleUid)
                };

                // Returns true only when ExecuteCommand reports a count above zero, so a command
                // that runs but touches nothing yields false rather than an exception.
                isSuccess = DBHelper.ExecuteCommand(strSql, paramValues) > 0;
            }
            catch (Exception e)
            {
                // The exception text is logged before the rethrow, so callers still receive the
                // failure instead of a false result.
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return isSuccess;

        }

        /// <summary>
        ///     add batch messages
        /// </summary>
        /// <param name="promotionProductDiscountList">Need to added PromotionProductDiscount objete list</param>
        /// <returns>Whether the new is successful?</returns>
        internal static bool AddPromotionProductDiscountList(
            List<PromotionProductDiscount> promotionProductDiscountList)
        {
            bool isSuccess = false;
            const string strSql = "INSERT INTO promotionProductDiscount (uId, userId, productUId, discount, promotionRuleUId, promotionProductSelectionRuleUid)VALUES (@uId, @userId, @productUId, @discount, @promotionRuleUId, @promotionProductSelectionRuleUid)";

            // Both dictionaries are keyed by the row's UId so that each SQL text in execCmdDic
            // lines up with its parameter array in paramValuesDic when both reach ExecTSQL.
            var execCmdDic = new Dictionary<long, string>();
            var paramValuesDic = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long paramKey = 0;
                foreach (PromotionProductDiscount promotionProductDiscount in promotionProductDiscountList)
                {
                    // When two items share a UId, only the first one's command and parameters are
                    // kept, because the ContainsKey checks below skip later ones; items with UIds
                    // 5, 7, 5 queue two inserts, 5 and 7, and 5 carries the first item's values.
                    paramKey = promotionProductDiscount.UId;

                    if (!execCmdDic.ContainsKey(paramKey))
                    {
                        execCmdDic.Add(paramKey, strSql);
                    }

                    var paramValues = new[]
                    {
                        new SQLiteParameter("@uId", promotionProductDiscount.UId),
                        new SQLiteParameter("@userId", promotionProductDiscount.UserId),
                        new SQLiteParameter("@productUId", promotionProductDiscount.ProductUId),
                        new SQLiteParameter("@discount", promotionProductDiscount.Discount),
                        new SQLiteParameter("@promotionRuleUId", promotionProductDiscount.PromotionRuleUId),
                        new SQLiteParameter("@promotionProductSelectionRuleUid", promotionProductDiscount.PromotionProductSelectionRuleUid)
                    };

                    // The parameter array is built for every item but stored only for a UId not
                    // yet seen, so both dictionaries end up with the same keys.
                    if (!paramValuesDic.ContainsKey(paramKey))
                    {
                        paramValuesDic.Add(paramKey, paramValues);
                    }
                }

                // An empty list reaches this call with both dictionaries empty, and the result is
                // whatever ExecTSQL reports for that case.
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
        ///     delete one PromotionProductDiscount
        /// </summary>
        /// <param name="promotionProductDiscount">Need to added PromotionProductDiscount objete</param>
        /// <returns>Whether the delete is successful?</returns>
        internal static bool DeletePromotionProductDiscount(PromotionProductDiscount promotionProductDiscount)
        {
            // Only the UId of the passed object is used; its other properties play no part in the
            // delete.
            return DeletePromotionProductDiscountByUId(promotionProductDiscount.UId);
        }

        /// <summary>
        ///     delete one PromotionProductDiscount object by uId
        /// </summary>
        /// <param name="uId">uId</param>
        /// <returns>Whether the delete is successful?</returns>
        internal static bool DeletePromotionProductDiscountByUId(long uId)
        {
            bool isSuccess = false;
            const string strSql = "DELETE from promotionProductDiscount WHERE UId = @UId";
            try
            {
                var paramValues = new[] { new SQLiteParameter("@uId", uId) };
                // Returns false when no row has that UId, because no count above zero comes back.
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
        ///     modify one PromotionProductDiscount object property
        /// </summary>
        /// <param name="promotionProductDiscount">Need to modified PromotionProductDiscount objete</param>
        /// <returns>Whether the modify is successful?</returns>
        internal static bool ModifyPromotionProductDiscount(PromotionProductDiscount promotionProductDiscount)
        {
            bool isSuccess = false;
            // Every column except uId is overwritten from the object, so a partly filled object
            // writes its default values over the stored ones; uId only selects the row.
            const string strSql = "UPDATE promotionProductDiscount SET userId = @userId, productUId = @productUId, discount = @discount, promotionRuleUId = @promotionRuleUId, promotionProductSelectionRuleUid = @promotionProductSelectionRuleUid WHERE uId = @uId";
            try
            {
                var paramValues = new[]
                {
                    new SQLiteParameter("@uId", promotionProductDiscount.UId),
                    new SQLiteParameter("@userId", promotionProductDiscount.UserId),
                    new SQLiteParameter("@productUId", promotionProductDiscount.ProductUId),
                    new SQLiteParameter("@discount", promotionProductDiscount.Discount),
                    new SQLiteParameter("@promotionRuleUId", promotionProductDiscount.PromotionRuleUId),
                    new SQLiteParameter("@promotionProductSelectionRuleUid", promotionProductDiscount.PromotionProductSelectionRuleUid)
                };

                // A UId with no matching row gives false, and the UPDATE never inserts a new row.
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
        /// Batch form of ModifyPromotionProductDiscount: builds the same UPDATE once per distinct
        /// UId, keeps the first item for a repeated UId, and passes the keyed commands and
        /// parameters to DBHelper.ExecTSQL, logging and rethrowing any exception.
        /// </summary>
        internal static bool ModifyPromotionProductDiscounts(
            List<PromotionProductDiscount> promotionProductDiscountList)
        {
            bool isSuccess = false;
            const string strSql = "UPDATE promotionProductDiscount SET userId = @userId, productUId = @productUId, discount = @discount, promotionRuleUId = @promotionRuleUId, promotionProductSelectionRuleUid = @promotionProductSelectionRuleUid WHERE uId = @uId";

            var execCmdDic = new Dictionary<long, string>();
            var paramValuesDic = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long paramKey = 0;
                foreach (PromotionProductDiscount promotionProductDiscount in promotionProductDiscountList)
                {
                    paramKey = promotionProductDiscount.UId;

                    if (!execCmdDic.ContainsKey(paramKey))
                    {
                        execCmdDic.Add(paramKey, strSql);
                    }

                    var paramValues = new[]
                    {
                        new SQLiteParameter("@uId", promotionProductDiscount.UId),
                        new SQLiteParameter("@userId", promotionProductDiscount.UserId),
                        new SQLiteParameter("@productUId", promotionProductDiscount.ProductUId),
                        new SQLiteParameter("@discount", promotionProductDiscount.Discount),
                        new SQLiteParameter("@promotionRuleUId", promotionProductDiscount.PromotionRuleUId),
                        new SQLiteParameter("@promotionProductSelectionRuleUid", promotionProductDiscount.PromotionProductSelectionRuleUid)
                    };

                    // As in the insert batch, a repeated UId keeps the first item's values, so a
                    // later entry in the list for the same row is not written.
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
        internal static IList<PromotionProductDiscount> GetAllPromotionProductDiscounts()
        {
            // Goes through the DataTable mapper, so the returned objects carry only the six stored
            // columns; SellPrice, DiscountPrice and DiscountType are not set here, unlike in the
            // single-row lookups.
            return GetPromotionProductDiscountsBySql("SELECT * FROM promotionProductDiscount");
        }

        /// <summary>
        ///     get PromotionProductDiscount object by uId
        /// </summary>
        /// <param name="uId">uId</param>
        /// <returns>PromotionProductDiscount object</returns>
        internal static PromotionProductDiscount GetPromotionProductDiscountByUId(long uId)
        {
            // The left join keeps a discount row even when its product is missing; sellPrice is
            // then NULL and Reader leaves SellPrice unset.
            const string safeSql = "SELECT p.*,t.sellPrice FROM promotionProductDiscount p left join product t on t.Uid = p.productUId WHERE p.UId = @UId";

            try
            {
                using (var dataReader = DBHelper.GetReader(safeSql, new SQLiteParameter("@UId", uId)))
                {
                    // Only the first row is mapped, null is returned when nothing matches the UId,
                    // and the using block disposes the reader after mapping.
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
        /// Looks up a product's discount under a rule that is enabled, has useType 0 and type
        /// 'PromotionProductDiscount', and whose endDatetime is still ahead of local time; the
        /// start time is only used for ordering. A positive promotionUid limits the search to that
        /// one rule, while zero or a negative value leaves it open.
        /// </summary>
        internal static PromotionProductDiscount GetPromotionProductDiscountByProductUid(long productUid,long promotionUid=0)
        {
            // The inner joins drop discount rows whose rule or product does not exist. The time
            // test compares the 'YYYY-MM-DD HH:MM:SS' text from
            // datetime(CURRENT_TIMESTAMP,'localtime') with r.endDatetime.
            string strSql = "SELECT p.*,t.sellPrice FROM promotionProductDiscount p inner join promotionRule r on r.uid = p.promotionRuleUId \nInner Join product t on t.Uid = p.productUId where r.enable = 1 And r.useType=0 And r.type = 'PromotionProductDiscount'\nAnd datetime(CURRENT_TIMESTAMP,'localtime')< r.endDatetime and p.productUid = @productUid {0} order by r.startDatetime";
            // The {0} slot gets an extra rule filter only for a positive promotionUid;
            // promotionUid 42 inserts "And r.uId=42 " before the ORDER BY, while 0 inserts an
            // empty string.
            strSql = string.Format(strSql, promotionUid>0 ? string.Format("And r.uId={0} ", promotionUid) : "");
            try
            {
                using (
                    var dataReader = DBHelper.GetReader(strSql,
                        new SQLiteParameter("@productUid", productUid)))
                {
                    // Rows are ordered by the rule's startDatetime, so when several rules cover
                    // the product the earliest-starting one is returned; null means no rule
                    // matched.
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
        /// Maps the current reader row to a PromotionProductDiscount and skips any column whose
        /// value is DBNull, so that property keeps its default. Besides the six columns this class
        /// writes, it reads discountPrice, discountType and sellPrice, so every query passed to it
        /// must return those columns too.
        /// </summary>
        private static PromotionProductDiscount Reader(DBThreadDataReader reader)
        {
            var obj = new PromotionProductDiscount();
            // Each cast below is an unboxing cast, so the value must come back as exactly the
            // long, double, decimal or int written; any other boxed type throws
            // InvalidCastException.
            if (DBNull.Value != reader["uId"])
            {
                obj.UId = (long)reader["uId"];
            }

            if (DBNull.Value != reader["userId"])
            {
                obj.UserId = (long)reader["userId"];
            }

            if (DBNull.Value != reader["productUId"])
            {
                obj.ProductUId = (long)reader["productUId"];
            }

            // discount is read as double, while DiscountPrice and SellPrice are read as decimal.
            if (DBNull.Value != reader["discount"])
            {
                obj.Discount = (double)reader["discount"];
            }

            if (DBNull.Value != reader["promotionRuleUId"])
            {
                obj.PromotionRuleUId = (long)reader["promotionRuleUId"];
            }

            if (DBNull.Value != reader["promotionProductSelectionRuleUid"])
            {
                obj.PromotionProductSelectionRuleUid = (long)reader["promotionProductSelectionRuleUid"];
            }

            if (DBNull.Value != reader["discountPrice"])
            {
                obj.DiscountPrice = (decimal)reader["discountPrice"];
            }

             if (DBNull.Value != reader["discountType"])
            {
                obj.DiscountType = (int)reader["discountType"];
            }
             // sellPrice comes from the product join, not from this table, and is DBNull when the
             // left join finds no product.
             if (DBNull.Value != reader["sellPrice"])
             {
                 obj.SellPrice = (decimal)reader["sellPrice"];
             }
            return obj;
        }

        /// <summary>
        /// Maps every row of a parameterless query through a DataTable. No DBNull check is made, so
        /// a NULL in any of the six columns makes its cast throw, and that exception is logged and
        /// rethrown. An empty result gives an empty list, not null.
        /// </summary>
        private static IList<PromotionProductDiscount> GetPromotionProductDiscountsBySql(string safeSql)
        {
            var PromotionProductDiscounts = new List<PromotionProductDiscount>();
            try
            {
                using (DataTable dataTable = DBHelper.GetDataSet(safeSql))
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        var obj = new PromotionProductDiscount();
                        obj.UId = (long)dr["uId"];
                        obj.UserId = (long)dr["userId"];
                        obj.ProductUId = (long)dr["productUId"];
                        obj.Discount = (double)dr["discount"];
                        obj.PromotionRuleUId = (long)dr["promotionRuleUId"];
                        obj.PromotionProductSelectionRuleUid = (long)dr["promotionProductSelectionRuleUid"];
                        PromotionProductDiscounts.Add(obj);
                    }
                return PromotionProductDiscounts;
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Parameterized overload with the same row mapping and the same NULL behaviour as the one
        /// above.
        /// </summary>
        private static IList<PromotionProductDiscount> GetPromotionProductDiscountsBySql(string sql,
            params SQLiteParameter[] paramValues)
        {
            var PromotionProductDiscounts = new List<PromotionProductDiscount>();
            try
            {
                // paramValues are handed unchanged to DBHelper.GetDataSet.
                using (DataTable dataTable = DBHelper.GetDataSet(sql, paramValues))
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        var obj = new PromotionProductDiscount();
                        obj.UId = (long)dr["uId"];
                        obj.UserId = (long)dr["userId"];
                        obj.ProductUId = (long)dr["productUId"];
                        obj.Discount = (double)dr["discount"];
                        obj.PromotionRuleUId = (long)dr["promotionRuleUId"];
                        obj.PromotionProductSelectionRuleUid = (long)dr["promotionProductSelectionRuleUid"];
                        PromotionProductDiscounts.Add(obj);
                    }
                return PromotionProductDiscounts;
            }
            catch (Exception e)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }
    }
}
