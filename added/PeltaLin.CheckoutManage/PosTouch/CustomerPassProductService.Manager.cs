/*
 * Reads and writes members' pass-product cards in the local SQLite database through per-call
 * thread connections, mapping rows to CustomerPassProduct with Read and attaching each card's
 * PassProduct in Query. Public queries build SQL from the shared select and validity fragments and
 * go through Query or Page; writes go through Execute, which turns any failure into zero affected
 * rows, so a bool result only tells whether a row changed. Two methods pass straight to the Domain
 * repository from the container. Errors are logged and swallowed throughout, so callers see empty
 * lists, nulls, zeros or false instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// The reads and writes of a member's pass products (customerPassProduct, its pass product
    /// passProduct, and the refunds customerPassProductRefund) that PosTouch's CustomerPassProductManager
    /// calls. Held in no part: written from the manager's calls, on the columns the Domain's
    /// CustomerPassProductRepository reads and writes. A card is valid while it has uses left, has not
    /// expired and has started (as that repository counts it).
    /// </summary>
    public static partial class CustomerPassProductService
    {
        /// <summary>
        /// Appended after a WHERE clause and compared with SQLite's current local time. A card
        /// counts only if it has uses left, expires strictly after now and starts at or before now;
        /// a NULL date sets no limit. A card expiring exactly now is already out.
        /// </summary>
        private const string ValidCondition = " AND c.availableTimes > 0"
            + " AND (c.expireDate IS NULL OR c.expireDate > datetime('now', 'localtime'))"
            + " AND (c.validStartTime IS NULL OR c.validStartTime <= datetime('now', 'localtime'))";

        /// <summary>
        /// The LEFT JOIN keeps cards whose pass product row is gone. Only c.* is selected, so p
        /// serves only for filters such as p.uid IS NOT NULL, and the pass product itself is loaded
        /// later in Query.
        /// </summary>
        private const string SelectWithPassProduct = "SELECT c.* FROM customerPassProduct c LEFT JOIN passProduct p ON p.uid = c.passProductUid";

        /// <summary>The card of that uid whatever its pass product or uses left, or null.</summary>
        public static CustomerPassProduct GetCustomerPassProductByUId(long uid)
        {
            // A call with only the uid binds to this overload and not to the three-argument one
            // with defaults, because C# prefers the candidate that omits no optional argument.
            // This overload applies no join filter and no uses check.
            return Query(SelectWithPassProduct + " WHERE c.uid = @uid", new SQLiteParameter("@uid", uid)).FirstOrDefault();
        }

        public static bool ModifyExpireDateByUId(long uid, DateTime expireDate)
        {
            // True only if a row with that uid was updated; an unknown uid and a failed statement
            // both give false.
            return Execute("UPDATE customerPassProduct SET expireDate = @expireDate WHERE uid = @uid",
                new SQLiteParameter("@expireDate", expireDate), new SQLiteParameter("@uid", uid)) > 0;
        }

        public static bool AddCustomerPassProduct(CustomerPassProduct item)
        {
            // The uid is taken from item as it is. Any failure of the insert, including a clashing
            // uid, is logged in Execute and gives false.
            return Execute("INSERT INTO customerPassProduct(uid, chargeUserId, customerUid, passProductUid, cashierUId, buyDate, expireDate, validStartTime, availableTimes, payMethod, payMethodCode, buyPrice, buyAvailableTimes)"
                + " VALUES(@uid, @chargeUserId, @customerUid, @passProductUid, @cashierUId, @buyDate, @expireDate, @validStartTime, @availableTimes, @payMethod, @payMethodCode, @buyPrice, @buyAvailableTimes)",
                new SQLiteParameter("@uid", item.Uid),
                new SQLiteParameter("@chargeUserId", item.ChargeUserId),
                new SQLiteParameter("@customerUid", item.CustomerUid),
                new SQLiteParameter("@passProductUid", item.PassProductUid),
                new SQLiteParameter("@cashierUId", item.CashierUId),
                new SQLiteParameter("@buyDate", item.BuyDate),
                new SQLiteParameter("@expireDate", item.ExpireDate),
                new SQLiteParameter("@validStartTime", item.ValidStartTime),
                new SQLiteParameter("@availableTimes", item.AvailableTimes),
                new SQLiteParameter("@payMethod", item.PayMethod),
                new SQLiteParameter("@payMethodCode", item.PayMethodCode),
                new SQLiteParameter("@buyPrice", item.BuyPrice),
                new SQLiteParameter("@buyAvailableTimes", item.BuyAvailableTimes)) > 0;
        }

        /// <summary>Replaces the member's cards by the given ones (the Domain repository's reload).</summary>
        public static bool ReloadCustomerPassProduct(long customerUid, List<CustomerPassProduct> customerPassProducts)
        {
            return ObjectsContainer.GetObject<ICustomerPassProductRepository>().ReloadCustomerPassProduct(customerUid, customerPassProducts);
        }

        /// <summary>How many cards the member holds.</summary>
        public static int GetPassProductTatalQtyOfCustomer(long customerUId)
        {
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                {
                    // Counts every card of the member, including used-up and expired ones; the ??
                    // 0 covers a null scalar.
                    return Convert.ToInt32(conn.ExecuteScalar("SELECT COUNT(*) FROM customerPassProduct WHERE customerUid = @customerUid",
                        new SQLiteParameter("@customerUid", customerUId)) ?? 0);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取会员次卡数量失败：" + ex.ToString());
                // A failed count returns 0, the same as a member with no cards.
                return 0;
            }
        }

        public static List<CustomerPassProduct> GetAllPassProductOfCustomer(long customerUId, bool isValid)
        {
            // With isValid false all the member's cards are returned; true appends ValidCondition.
            // The oldest purchase comes first.
            return Query(SelectWithPassProduct + " WHERE c.customerUid = @customerUid" + (isValid ? ValidCondition : string.Empty) + " ORDER BY c.buyDate",
                new SQLiteParameter("@customerUid", customerUId));
        }

        public static List<CustomerPassProduct> GetAllExpiredPassProductOfCustomer(long customerUId)
        {
            // The complement of ValidCondition's expiry test: only cards whose expiry is at or
            // before now, whatever uses they have left, with the soonest expiry first.
            return Query(SelectWithPassProduct + " WHERE c.customerUid = @customerUid AND c.expireDate IS NOT NULL AND c.expireDate <= datetime('now', 'localtime') ORDER BY c.expireDate",
                new SQLiteParameter("@customerUid", customerUId));
        }

        /// <summary>The member's most recently bought card (only one whose pass product exists when asked).</summary>
        public static CustomerPassProduct GetCustomerPassProductForFirst(long customerUId, bool isPassProduct)
        {
            // Sorting by buyDate descending and taking one row gives the latest purchase; when
            // several cards share a buyDate, SQLite's row order decides which one is returned.
            return Query(SelectWithPassProduct + " WHERE c.customerUid = @customerUid" + (isPassProduct ? " AND p.uid IS NOT NULL" : string.Empty)
                + " ORDER BY c.buyDate DESC LIMIT 1", new SQLiteParameter("@customerUid", customerUId)).FirstOrDefault();
        }

        /// <summary>Page pageIndex (from 1) of the member's valid cards; recordCount gets their number.</summary>
        public static List<CustomerPassProduct> GetCustomerPassProductListPager(ref int recordCount, int pageIndex, int pageSize, long customerUId, bool isPassProduct)
        {
            // The same where string feeds both the count and the page query in Page, so
            // recordCount counts exactly the rows being paged.
            var where = " WHERE c.customerUid = @customerUid" + ValidCondition + (isPassProduct ? " AND p.uid IS NOT NULL" : string.Empty);
            return Page(ref recordCount, pageIndex, pageSize, where, " ORDER BY c.buyDate", customerUId);
        }

        public static List<CustomerPassProduct> GetCustomerPassProductList(long customerUId)
        {
            return Query(SelectWithPassProduct + " WHERE c.customerUid = @customerUid ORDER BY c.buyDate", new SQLiteParameter("@customerUid", customerUId));
        }

        /// <summary>Page of the member's cards that can still be returned (uses left).</summary>
        public static List<CustomerPassProduct> GetPreBackPassProductListPager(ref int recordCount, int pageIndex, int pageSize, long customerUId)
        {
            // Only uses left are checked, not dates, so expired cards and cards not yet started
            // are listed too if they have uses left.
            return Page(ref recordCount, pageIndex, pageSize, " WHERE c.customerUid = @customerUid AND c.availableTimes > 0", " ORDER BY c.buyDate", customerUId);
        }

        /// <summary>
        /// What the cashier took for cards bought with the store's own pay methods (customPaymethod) in
        /// the time range, by pay method name.
        /// </summary>
        public static Dictionary<string, decimal> GetCustomerPassProductCustomPayment(DateTime startDate, DateTime endDate, long cashierUId)
        {
            // Filled row by row; if a failure happens midway it is logged and the rows read so far
            // are still returned.
            var result = new Dictionary<string, decimal>();
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                {
                    // The INNER JOIN keeps only cards whose payMethodCode matches a code in
                    // customPaymethod. Both ends of the range are inclusive. Grouping is by the
                    // payMethod text, so two codes with the same name add up under one key: cards
                    // of 30 and 20 under the same name give 50.
                    var sql = "SELECT c.payMethod, SUM(IFNULL(c.buyPrice, 0)) AS amount FROM customerPassProduct c INNER JOIN customPaymethod m ON m.code = c.payMethodCode"
                        + " WHERE c.cashierUId = @cashierUId AND c.buyDate >= @startDate AND c.buyDate <= @endDate GROUP BY c.payMethod";
                    using (var dt = conn.GetDataTable(sql, new SQLiteParameter("@cashierUId", cashierUId), new SQLiteParameter("@startDate", startDate), new SQLiteParameter("@endDate", endDate)))
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            // A NULL pay method name becomes the empty-string key.
                            var name = row["payMethod"] == DBNull.Value ? string.Empty : Convert.ToString(row["payMethod"]);
                            result[name] = row["amount"] == DBNull.Value ? 0m : Convert.ToDecimal(row["amount"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取会员次卡自定义支付统计失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>Adds count (negative to take uses off) to the card's uses left.</summary>
        public static bool ModifyMinusAvailableTimesByUId(long uid, decimal count)
        {
            // The update is relative and done in SQL, so it works on the current stored value: 5
            // uses left and count -1 leave 4. No lower bound is applied here.
            return Execute("UPDATE customerPassProduct SET availableTimes = availableTimes + @count WHERE uid = @uid",
                new SQLiteParameter("@count", count), new SQLiteParameter("@uid", uid)) > 0;
        }

        /// <summary>Sets the card's uses left (the Domain repository's update).</summary>
        public static bool ModifyAvailableTimesByUId(long uid, decimal count)
        {
            return ObjectsContainer.GetObject<ICustomerPassProductRepository>().ModifyAvailableTimesByUId(uid, count);
        }

        public static bool DeleteCustomerPassProductByUId(long uid)
        {
            return Execute("DELETE FROM customerPassProduct WHERE uid = @uid", new SQLiteParameter("@uid", uid)) > 0;
        }

        public static bool DeleteCustomerPassProductByUIds(List<long> uids)
        {
            // Nothing to delete, so this returns false without opening a connection.
            if (uids == null || uids.Count == 0)
            {
                return false;
            }
            // One parameter per uid, named by position: uids 7 and 9 give @p0 and @p1 and the
            // clause uid IN (@p0,@p1). The values never enter the SQL text.
            var parameters = uids.Select((uid, i) => new SQLiteParameter("@p" + i, uid)).ToArray();
            // True if at least one listed card was deleted; uids that are not found are ignored.
            return Execute("DELETE FROM customerPassProduct WHERE uid IN (" + string.Join(",", parameters.Select(o => o.ParameterName)) + ")", parameters) > 0;
        }

        public static bool RefundCustomerPassProduct(ICustomerPassProductRefund refund)
        {
            // A null refund is dropped by the filter in RefundCustomerPassProducts, so it gives
            // false.
            return RefundCustomerPassProducts(new[] { refund });
        }

        /// <summary>Records the refunds (one row each) in one transaction.</summary>
        public static bool RefundCustomerPassProducts(IEnumerable<ICustomerPassProductRefund> refunds)
        {
            // Nulls are dropped; a null sequence, or one holding only nulls, returns false.
            var items = refunds?.Where(o => o != null).ToList();
            if (items == null || items.Count == 0)
            {
                return false;
            }
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                using (var trans = conn.BeginTransaction())
                {
                    // Every insert runs on the one transaction. The first exception skips Commit
                    // and is logged, and the method returns false, so it commits either all the
                    // rows or none.
                    foreach (var item in items)
                    {
                        trans.ExecuteNonQuery("INSERT INTO customerPassProductRefund(uid, customerPassProductUid, passProductUid, customerUid, refundDatetime, description, price, cashierUId, payMethodCode)"
                            + " VALUES(@uid, @customerPassProductUid, @passProductUid, @customerUid, @refundDatetime, @description, @price, @cashierUId, @payMethodCode)",
                            new SQLiteParameter("@uid", item.Uid),
                            new SQLiteParameter("@customerPassProductUid", item.CustomerPassProductUid),
                            new SQLiteParameter("@passProductUid", item.PassProductUid),
                            new SQLiteParameter("@customerUid", item.CustomerUid),
                            new SQLiteParameter("@refundDatetime", item.RefundDateTime),
                            new SQLiteParameter("@description", item.Description),
                            new SQLiteParameter("@price", item.Price),
                            new SQLiteParameter("@cashierUId", item.CashierUid),
                            new SQLiteParameter("@payMethodCode", item.PayMethodCode));
                    }
                    trans.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存会员次卡退款失败：" + ex.ToString());
                return false;
            }
        }

        /// <summary>What the cashier paid back for returned cards in the time range.</summary>
        public static decimal GetCustomerPassProductRefundMoney(DateTime startDate, DateTime endDate, long cashierUId)
        {
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                {
                    // BETWEEN includes both ends. SUM over no matching rows gives NULL, which is
                    // mapped to 0 below.
                    var value = conn.ExecuteScalar("SELECT SUM(price) FROM customerPassProductRefund WHERE cashierUId = @cashierUId AND refundDatetime BETWEEN @startDate AND @endDate",
                        new SQLiteParameter("@cashierUId", cashierUId), new SQLiteParameter("@startDate", startDate), new SQLiteParameter("@endDate", endDate));
                    return value == null || value == DBNull.Value ? 0m : Convert.ToDecimal(value);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取会员次卡退款金额失败：" + ex.ToString());
                return 0m;
            }
        }

        /// <summary>
        /// Runs two queries: the count with where alone, then the page with order, LIMIT and
        /// OFFSET. Both use the same LEFT JOIN, so filters on p apply to both. pageIndex counts
        /// from 1: pageIndex 3 with pageSize 10 gives OFFSET 20, and 0 or 1 give 0.
        /// </summary>
        private static List<CustomerPassProduct> Page(ref int recordCount, int pageIndex, int pageSize, string where, string orderBy, long customerUId)
        {
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                {
                    recordCount = Convert.ToInt32(conn.ExecuteScalar("SELECT COUNT(*) FROM customerPassProduct c LEFT JOIN passProduct p ON p.uid = c.passProductUid" + where,
                        new SQLiteParameter("@customerUid", customerUId)) ?? 0);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取会员次卡数量失败：" + ex.ToString());
                // A failed count still lets the page be read; recordCount is then 0 even though
                // rows may be returned.
                recordCount = 0;
            }
            return Query(SelectWithPassProduct + where + orderBy + " LIMIT @limit OFFSET @offset",
                new SQLiteParameter("@customerUid", customerUId),
                new SQLiteParameter("@limit", pageSize),
                new SQLiteParameter("@offset", Math.Max(0, pageIndex - 1) * pageSize));
        }

        /// <summary>
        /// Returns the number of rows affected, or 0 when anything throws. The public writers
        /// compare this with 0, so a failure looks the same as no matching row.
        /// </summary>
        private static int Execute(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                {
                    return conn.ExecuteNonQuery(sql, parameters);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("会员次卡数据操作失败：" + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Never returns null. Rows are mapped first, then each distinct PassProductUid is loaded
        /// once and shared by its cards: three cards over two pass products cost two extra reads.
        /// </summary>
        private static List<CustomerPassProduct> Query(string sql, params SQLiteParameter[] parameters)
        {
            var result = new List<CustomerPassProduct>();
            try
            {
                using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
                using (var dt = conn.GetDataTable(sql, parameters))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        result.Add(Read(row));
                    }
                }
                var passProducts = new Dictionary<long, PassProduct>();
                foreach (var item in result)
                {
                    PassProduct passProduct;
                    if (!passProducts.TryGetValue(item.PassProductUid, out passProduct))
                    {
                        // A missing pass product is cached as null too, so its cards get a null
                        // BelongPassProduct without a repeated read.
                        passProduct = ReadPassProduct(item.PassProductUid);
                        passProducts[item.PassProductUid] = passProduct;
                    }
                    item.BelongPassProduct = passProduct;
                }
            }
            catch (Exception ex)
            {
                // If loading pass products fails, the cards already read stay in the list, and
                // some may have no BelongPassProduct set.
                LoggerFactory.GetLogger().ErrorAsync("获取会员次卡失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>The card's pass product (passProduct row; columns read when the table has them), or null.</summary>
        private static PassProduct ReadPassProduct(long passProductUid)
        {
            // Not caught here; an exception goes to Query's catch.
            using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
            using (var dt = conn.GetDataTable("SELECT * FROM passProduct WHERE uid = @uid", new SQLiteParameter("@uid", passProductUid)))
            {
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                var row = dt.Rows[0];
                // Each column goes through Value, so a passProduct table that lacks one of these
                // columns still reads, with the default in its place.
                return new PassProduct
                {
                    Uid = passProductUid,
                    Description = Value(row, "description", o => Convert.ToString(o), null),
                    Times = Value(row, "times", o => Convert.ToInt32(o), 0),
                    Price = Value(row, "price", o => Convert.ToDecimal(o), 0m),
                    TimeLimitable = Value(row, "timeLimitable", o => Convert.ToInt32(o), 0),
                    limitEndDateTime = Value(row, "limitEndDateTime", o => (DateTime?)Convert.ToDateTime(o), null)
                };
            }
        }

        private static T Value<T>(DataRow row, string column, Func<object, T> convert, T defaultValue)
        {
            // Checks that the column exists before indexing the row, then treats DBNull as
            // missing; convert is called only on a real value.
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? convert(row[column]) : defaultValue;
        }

        private static CustomerPassProduct Read(DataRow row)
        {
            // When NULL, nullable columns map to null and the others to 0 or DateTime's default.
            // The named columns must exist in the row, or indexing throws. BelongPassProduct is
            // left for Query to set.
            var item = new CustomerPassProduct
            {
                Uid = ToLong(row, "uid"),
                ChargeUserId = ToLong(row, "chargeUserId"),
                CustomerUid = ToLong(row, "customerUid"),
                PassProductUid = ToLong(row, "passProductUid"),
                CashierUId = ToLong(row, "cashierUId"),
                BuyDate = row["buyDate"] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(row["buyDate"]),
                ExpireDate = row["expireDate"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["expireDate"]),
                ValidStartTime = row["validStartTime"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["validStartTime"]),
                AvailableTimes = row["availableTimes"] == DBNull.Value ? 0 : Convert.ToInt32(row["availableTimes"]),
                PayMethod = row["payMethod"] == DBNull.Value ? null : Convert.ToString(row["payMethod"]),
                PayMethodCode = row["payMethodCode"] == DBNull.Value ? 0 : Convert.ToInt32(row["payMethodCode"]),
                BuyPrice = row["buyPrice"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["buyPrice"]),
                BuyAvailableTimes = row["buyAvailableTimes"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["buyAvailableTimes"])
            };
            return item;
        }
    }
}
