    /*
     * Serializable pairing of a product id with its stock quantity, filled from a data row.
     */
    using System;
    using System.Data;
    using PeltaLin.Infrastructure.Extensions;
    using Newtonsoft.Json;
    using PeltaLin.Infrastructure.Data;

    namespace PeltaLin.Domain.Objects
    {
        [Serializable]
        public class ProductStock
        {
            public long productUid { get; set; }
            public decimal stock { get; set; }

            /// <summary>
            /// Reads the productUid and stock columns, which carry the same names as the lower-case
            /// properties.
            /// </summary>
            public static ProductStock Create(DataRow o)
            {
                var psk = new ProductStock();
                psk.productUid = o.GetValue<Int64>("productUid");
                psk.stock = o.GetValue<decimal>("stock");
                return psk;
            }
        }

    }
