using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品标签组: a row of the productTagGroup table (columns as the sync entity
    /// SyncProductTagGroup holds them).
    /// </summary>
    [Serializable]
    public class ProductTagGroup
    {
        public Int64 uid { get; set; }

        public String name { get; set; }

        public static ProductTagGroup Create(DataRow row)
        {
            return new ProductTagGroup()
            {
                uid = row.GetValue<Int64>("uid", 0L),
                name = row.GetValue<String>("name"),
            };
        }
    }
}
