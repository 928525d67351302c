/*
 * Reads pass products from the passProduct table into PassProduct objects and sets their enable
 * column. Each read builds its SQL, adding the shared enabled filter where it applies, and hands
 * it to the private Query helper. Query loads the rows through DBHelper.GetDataSet and maps each
 * column with Value, so a missing column or a NULL becomes a default. Failures are logged and give
 * an empty list or false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// The reads and the enable switch of the pass products (table passProduct) that PosTouch's
    /// PassProductManager calls. Held in no part: written from the manager; "enabled" as
    /// IsExistPassProduct counts it (a NULL enable counts as enabled), columns as the Domain's
    /// PassProductRepository reads them.
    /// </summary>
    partial class PassProductService
    {
        /// <summary>
        /// The leading space lets it follow the table name directly, and the count and the page
        /// both use it, so recordCount matches the rows being paged over.
        /// </summary>
        private const string EnabledCondition = " WHERE enable IS NULL OR enable = 1";

        /// <summary>Page pageIndex (from 1) of the enabled pass products; recordCount gets their number.</summary>
        internal static List<PassProduct> GetPassProductListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            recordCount = DBHelper.GetScalar("SELECT COUNT(*) FROM passProduct" + EnabledCondition);
            // Offset is (pageIndex - 1) * pageSize, floored at 0: pageIndex 3 with pageSize 20
            // gives OFFSET 40 (rows 41 to 60), and pageIndex 0 gives OFFSET 0; ORDER BY uid keeps
            // the pages in a fixed order.
            return Query("SELECT * FROM passProduct" + EnabledCondition + " ORDER BY uid LIMIT @limit OFFSET @offset",
                new SQLiteParameter("@limit", pageSize), new SQLiteParameter("@offset", Math.Max(0, pageIndex - 1) * pageSize));
        }

        internal static List<PassProduct> GetAllPassProduct()
        {
            return Query("SELECT * FROM passProduct" + EnabledCondition + " ORDER BY uid");
        }

        /// <summary>
        /// No enable filter here, so disabled pass products are returned too.
        /// </summary>
        internal static List<PassProduct> GetAllPassProductWithoutFilter()
        {
            return Query("SELECT * FROM passProduct ORDER BY uid");
        }

        internal static List<PassProduct> GetPassProduct(List<long> lstUId)
        {
            // A null or empty list returns at once without touching the database.
            if (lstUId == null || lstUId.Count == 0)
            {
                return new List<PassProduct>();
            }
            // One parameter per uid: [5, 9] gives "uid IN (@p0,@p1)"; a uid listed twice still
            // yields its row once.
            var parameters = lstUId.Select((uid, i) => new SQLiteParameter("@p" + i, uid)).ToArray();
            return Query("SELECT * FROM passProduct WHERE uid IN (" + string.Join(",", parameters.Select(o => o.ParameterName)) + ")", parameters);
        }

        internal static PassProduct GetPassProductByUId(long uid)
        {
            // FirstOrDefault gives null when no row has the uid.
            return Query("SELECT * FROM passProduct WHERE uid = @uid", new SQLiteParameter("@uid", uid)).FirstOrDefault();
        }

        internal static bool ModifyPassProductByUId(long uid, int enable)
        {
            try
            {
                // True only when some row has the uid; an unknown uid gives false.
                return DBHelper.ExecuteCommand("UPDATE passProduct SET enable = @enable WHERE uid = @uid",
                    new SQLiteParameter("@enable", enable), new SQLiteParameter("@uid", uid)) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改次卡状态失败：" + ex.ToString());
                return false;
            }
        }

        private static List<PassProduct> Query(string sql, params SQLiteParameter[] parameters)
        {
            var result = new List<PassProduct>();
            // The try covers the whole loop, so a failure midway returns the products mapped
            // before it.
            try
            {
                foreach (DataRow row in DBHelper.GetDataSet(sql, parameters).Rows)
                {
                    result.Add(new PassProduct
                    {
                        Uid = Value(row, "uid", o => Convert.ToInt64(o), 0L),
                        Description = Value(row, "description", o => Convert.ToString(o), null),
                        Times = Value(row, "times", o => Convert.ToInt32(o), 0),
                        Price = Value(row, "price", o => Convert.ToDecimal(o), 0m),
                        TimeLimitable = Value(row, "timeLimitable", o => Convert.ToInt32(o), 0),
                        limitEndDateTime = Value(row, "limitEndDateTime", o => (DateTime?)Convert.ToDateTime(o), null)
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取次卡失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Columns.Contains guards against a SELECT * lacking the column; convert runs only on
        /// non-NULL values, so a NULL limitEndDateTime stays null.
        /// </summary>
        private static T Value<T>(DataRow row, string column, Func<object, T> convert, T defaultValue)
        {
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? convert(row[column]) : defaultValue;
        }
    }
}
