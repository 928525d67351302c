/*
 * Pairs a user and product with the row version string read from a DataRow by
 * CreateProductStockOccupationRowVersion.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ProductStockOccupationRowVersion
    {
        public int UserId { get; set; }

        public long ProductUid { get; set; }

        /// <summary>
        /// Kept as a string, so the rowVersion column value is stored as text.
        /// </summary>
        public string RowVersion { get; set; }

        public static ProductStockOccupationRowVersion CreateProductStockOccupationRowVersion(DataRow row)
        {
            return new ProductStockOccupationRowVersion()
            {
                UserId = row.GetValue<int>("userId"),
                ProductUid = row.GetValue<long>("productUid"),
                RowVersion = row.GetValue<string>("rowVersion")
            };
        }
    }
}
