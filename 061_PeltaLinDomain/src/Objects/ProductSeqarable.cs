/*
 * Wraps a product built from a data row together with a separate identifier and a cost-calculation
 * flag read from the same row.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects {
    public class ProductSeqarable {

        public static ProductSeqarable CreateProduct(System.Data.DataRow row) {
            return new ProductSeqarable
            {
                CurrentProduct = Product.CreateProduct(row),
                SeparateUid = row.GetValue("separateUid", (long)0),
                IsCalcCost = row.GetValue("IsCalcCost", (int)0) == 1
            };
        }

        public Product CurrentProduct { get; set; }

        /// <summary>
        /// Set true only when the row's IsCalcCost value equals 1; any other integer, such as 0 or
        /// 2, gives false.
        /// </summary>
        public bool IsCalcCost { get; set; }

        public long SeparateUid { get; set; }
    }
}
