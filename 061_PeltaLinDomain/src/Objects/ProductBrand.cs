/*
 * Builds a serializable product-to-brand link from a database row. The static Create method reads
 * the product uid, an optional brand uid and the brand name from the row's columns.
 */
using System;
using System.Data;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using log4net;
using Log = PeltaLin.Domain.Log;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public  class ProductBrand
    {
        public long ProductUid { get; set; }
        public string Brand { get; set; }

        public Int64? BrandUid { get; set; }
        internal static ProductBrand Create(DataRow row)
        {
            return new ProductBrand
            {
                ProductUid = row.GetValue<long>("productUid"),
                BrandUid = row.GetNullableValue<Int64>("brandUid"),
                Brand = row.GetValue<string>("name")
            };
        }
    }
}
