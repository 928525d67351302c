/*
 * Saves gift package sales and lists one cashier's sales over a period through PosDbRows. One list
 * covers every pay method; the other is limited to a single method.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>礼包销售 (table giftPackageSale): a sale saved at the till, and a cashier's sales in a period.</summary>
    public class GiftPackageSaleRepository : IGiftPackageSaleRepository
    {
        public bool AddGiftPackageSale(GiftPackageSale model)
        {
            // A null model returns false without writing anything.
            return model != null && PosDbRows.Insert("giftPackageSale", model);
        }

        public List<GiftPackageSale> GetGiftPackageSaleList(long cashierUId, DateTime begingDateTime, DateTime endDateTime)
        {
            // Both bounds are inclusive, and rows are sorted oldest first by buyDate.
            return PosDbRows.Query<GiftPackageSale>("SELECT * FROM giftPackageSale WHERE cashierUId = @cashierUId AND buyDate >= @begin AND buyDate <= @end ORDER BY buyDate",
                new SQLiteParameter("@cashierUId", cashierUId), new SQLiteParameter("@begin", begingDateTime), new SQLiteParameter("@end", endDateTime));
        }

        public List<GiftPackageSale> GetGiftPackageSaleListByPayMethod(long cashierUId, DateTime begingDateTime, DateTime endDateTime, string paymethod)
        {
            // The pay-method filter always applies. Under SQL comparison, a null paymethod matches
            // no row, so the list comes back empty.
            return PosDbRows.Query<GiftPackageSale>("SELECT * FROM giftPackageSale WHERE cashierUId = @cashierUId AND buyDate >= @begin AND buyDate <= @end AND payMethod = @payMethod ORDER BY buyDate",
                new SQLiteParameter("@cashierUId", cashierUId), new SQLiteParameter("@begin", begingDateTime), new SQLiteParameter("@end", endDateTime), new SQLiteParameter("@payMethod", paymethod));
        }
    }
}
