/*
 * Saves pass-card sales at the till and lists one cashier's sales over a period, optionally
 * narrowed to a single pay method, through PosDbRows.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>次卡销售 (table customerPassProductSale): a sale saved at the till, and a cashier's sales of one pay method in a period.</summary>
    public class CustomerPassProductSaleRepository : ICustomerPassProductSaleRepository
    {
        public bool AddCustomerPassProductSale(CustomerPassProductSale model)
        {
            // A null model returns false without writing anything.
            return model != null && PosDbRows.Insert("customerPassProductSale", model);
        }

        public List<CustomerPassProductSale> GetCustomerPassProductSaleList(long cashierUId, DateTime begingDateTime, DateTime endDateTime, string payMethod)
        {
            // Both period bounds are inclusive.
            string sql = "SELECT * FROM customerPassProductSale WHERE cashierUId = @cashierUId AND buyDate >= @begin AND buyDate <= @end";
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@cashierUId", cashierUId), new SQLiteParameter("@begin", begingDateTime), new SQLiteParameter("@end", endDateTime) };
            // A null or empty payMethod leaves the filter off, so sales of every pay method are
            // returned.
            if (!string.IsNullOrEmpty(payMethod))
            {
                sql += " AND payMethod = @payMethod";
                parameters.Add(new SQLiteParameter("@payMethod", payMethod));
            }
            // ORDER BY is appended after any extra filter, so the results stay oldest first either
            // way.
            return PosDbRows.Query<CustomerPassProductSale>(sql + " ORDER BY buyDate", parameters.ToArray());
        }
    }
}
