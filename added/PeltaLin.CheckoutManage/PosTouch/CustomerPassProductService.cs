/*
 * Looks up one customer pass product by uid with optional filters and maps the row field by field;
 * ToLong here is shared with the other part's row reader. Unlike the other part's methods this one
 * catches nothing, so a connection or query error reaches the caller. It also leaves
 * BelongPassProduct unset.
 */
using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// Reads the customer pass products (times cards, table customerPassProduct) the till holds.
    /// </summary>
    public static partial class CustomerPassProductService
    {
        /// <summary>
        /// The customer pass product of that uid, or null. isPassProduct: only a card whose pass
        /// product (passProduct) still exists; isUse: only a card with uses left (availableTimes &gt; 0).
        /// </summary>
        public static CustomerPassProduct GetCustomerPassProductByUId(long uid, bool isPassProduct, bool isUse = true)
        {
            // isPassProduct uses an INNER JOIN, which drops the card when no passProduct row
            // matches; SQLite matches the column name passProductUId regardless of case. isUse
            // adds the uses-left test; with both false only the uid is checked.
            string sql = "SELECT c.* FROM customerPassProduct c"
                + (isPassProduct ? " INNER JOIN passProduct p ON p.uid = c.passProductUId" : string.Empty)
                + " WHERE c.uid = @uid"
                + (isUse ? " AND c.availableTimes > 0" : string.Empty);
            using (var conn = DBThreadConnection.GetThreadConnection(timeout: 1000))
            {
                using (var dt = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid)))
                {
                    // Null is returned when there is no row, whether the uid is unknown or a
                    // filter excluded it.
                    if (dt.Rows.Count == 0)
                    {
                        return null;
                    }
                    DataRow row = dt.Rows[0];
                    return new CustomerPassProduct
                    {
                        Uid = Convert.ToInt64(row["uid"]),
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
                }
            }
        }

        /// <summary>
        /// DBNull maps to 0, so a NULL id reads the same as an id of 0; both parts of the class use
        /// this.
        /// </summary>
        private static long ToLong(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? 0L : Convert.ToInt64(row[column]);
        }
    }
}
