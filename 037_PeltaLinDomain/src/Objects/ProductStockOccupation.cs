/*
 * Records, for each user and product, the stock quantity held as occupied. It is mapped from the
 * userId, productUid and occupiedQuantity columns of a DataRow.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ProductStockOccupation
    {
        public int UserId { get; set; }

        public long productUid { get; set; }

        /// <summary>
        /// Decimal, so fractional quantities are kept exactly.
        /// </summary>
        public decimal occupiedQuantity { get; set; }

        public static ProductStockOccupation CreateProductStockOccupation(DataRow row)
        {
            return new ProductStockOccupation()
            {
                UserId = row.GetValue<int>("userId"),
                productUid = row.GetValue<long>("productUid"),
                occupiedQuantity = row.GetValue<decimal>("occupiedQuantity")
            };
        }
    }
}
