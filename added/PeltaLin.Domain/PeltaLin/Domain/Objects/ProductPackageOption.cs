using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One option of a product package (row of productPackageOption): the packing product, its
    /// weight and weight unit, and how many of it (quantity) the package takes.
    /// </summary>
    [Serializable]
    public class ProductPackageOption
    {
        public long uid { get; set; }

        public long packageUid { get; set; }

        public long optionProductUid { get; set; }

        public string optionName { get; set; }

        public string optionProductName { get; set; }

        public decimal Weight { get; set; }

        public int? weightUnit { get; set; }

        public decimal? quantity { get; set; }

        /// <summary>
        /// Weight converted to the base unit of the package's product (set by the till's package group,
        /// ProductPackageGroupViewModel; 0 until then).
        /// </summary>
        public decimal WeightTransUnit { get; set; }

        public static ProductPackageOption Create(DataRow row)
        {
            return new ProductPackageOption
            {
                uid = row.GetValue<long>("uid"),
                packageUid = row.GetValue<long>("packageUid"),
                optionProductUid = row.GetValue<long>("optionProductUid"),
                optionName = row.GetValue<string>("optionName"),
                optionProductName = row.GetValue<string>("optionProductName"),
                Weight = row.GetValue<decimal>("Weight"),
                weightUnit = row.GetValue<int?>("weightUnit"),
                quantity = row.GetValue<decimal?>("quantity"),
            };
        }
    }
}
