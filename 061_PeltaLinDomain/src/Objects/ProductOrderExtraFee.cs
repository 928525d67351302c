/*
 * Holds one extra fee charged on a product order, linked to it by productOrderId, and builds
 * itself from a data row.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductOrderExtraFee
    {
        public long id { get; set; }
        public long productOrderId { get; set; }
        public decimal fee { get; set; }
        public string desc { get; set; }

        /// <summary>
        /// Reads the columns id, productOrderId, fee and desc by exact name through the GetValue
        /// row extension, so renaming a column in the query means changing the matching string here
        /// as well.
        /// </summary>
        public static ProductOrderExtraFee Create(DataRow row)
        {
            return new ProductOrderExtraFee
            {
                id = row.GetValue<long>("id"),
                productOrderId = row.GetValue<long>("productOrderId"),
                fee = row.GetValue<decimal>("fee"),
                desc = row.GetValue<string>("desc"),
            };
        }
    }
}
