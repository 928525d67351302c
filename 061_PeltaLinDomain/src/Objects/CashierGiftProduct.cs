/*
 * Builds a cashier-to-gift-product link from a database reader row; Create reads the cashierUid,
 * userId and productUid columns through the GetValue extension, passing 0 as the default for each.
 */
using System.Data;
using System.Data.Common;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class CashierGiftProduct
    {
        public int userId { get; set; }
        public long cashierUid { get; set; }
        public long productUid { get; set; }

        public static CashierGiftProduct Create(DbDataReader row)
        {
            return new CashierGiftProduct()
            {
                cashierUid = row.GetValue("cashierUid", 0L),
                userId = row.GetValue("userId", 0),
                productUid = row.GetValue("productUid", 0L)
            };
        }
    }
}
