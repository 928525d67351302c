/*
 * Serializable pair of product uid and stock quantity, filled from a DataRow's productUid and
 * stock columns with zero defaults.
 */
using System;
using System.Data;
namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    public class ProductStocks
    {

        public Int64 productUid { get; set; }

        public decimal stock { get; set; }

        internal static ProductStocks Create(DataRow o)
        {
            var m = new ProductStocks
            {
                productUid = o.GetValue("productUid", 0L),
                stock = o.GetValue("stock", 0m),
            };
            return m;
        }

    }
}
