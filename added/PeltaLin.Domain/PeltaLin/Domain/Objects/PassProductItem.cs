using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One product of a multi-service pass product (row of passProductItem): how many times
    /// (Times) the product (Productuid) may be used; ProductName comes from the joined product row.
    /// </summary>
    [Serializable]
    public class PassProductItem
    {
        public long Uid { get; set; }

        public long PassProductUid { get; set; }

        public long Productuid { get; set; }

        public int Times { get; set; }

        public string ProductName { get; set; }

        public static PassProductItem Create(DataRow row)
        {
            return new PassProductItem
            {
                Uid = row.GetValue<long>("uid"),
                PassProductUid = row.GetValue<long>("passProductUid"),
                Productuid = row.GetValue<long>("productUid"),
                Times = row.GetValue<int>("times"),
                ProductName = row.GetValue<string>("name", null),
            };
        }
    }
}
