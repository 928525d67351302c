/*
 * Maps one row of a search result, keyed by table and product, into a flat object through a static
 * factory.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 按「桌台 + 商品」维度的一条搜索命中记录。
    /// </summary>
    public class PendingOrderProductTableSearchResult
    {
        /// <summary>命中的商品 UID</summary>
        public long ProductUid { get; set; }

        /// <summary>命中的商品名称</summary>
        public string ProductName { get; set; }

        /// <summary>该商品在对应挂单中的数量</summary>
        public decimal Quantity { get; set; }

        /// <summary>对应挂单的 UID</summary>
        public long PendingOrderUid { get; set; }

        /// <summary>对应桌台的 TableStatus UID</summary>
        public long TableStatusUid { get; set; }

        /// <summary>对应桌台的 Table UID</summary>
        public long TableUid { get; set; }

        /// <summary>对应区域的 UID</summary>
        public long AreaUid { get; set; }

        /// <summary>桌台名称</summary>
        public string TableName { get; set; }

        /// <summary>区域名称</summary>
        public string AreaName { get; set; }

        /// <summary>开台时间</summary>
        public DateTime OpenTableTime { get; set; }

        /// <summary>桌台状态</summary>
        public short Status { get; set; }

        /// <summary>
        /// Fills each property from the column whose name is the camelCase form of the property
        /// name. Values are read through the GetValue extension, typed to match each property: long
        /// for identifiers, decimal for quantity, DateTime for the opening time and short for
        /// status. The query feeding this method therefore has to alias its columns to exactly
        /// these names.
        /// </summary>
        public static PendingOrderProductTableSearchResult Create(DataRow row)
        {
            // Builds the object in one initializer with no validation or defaulting, so every
            // value comes straight from what GetValue returns for that column.
            var result = new PendingOrderProductTableSearchResult
            {
                ProductUid = row.GetValue<long>("productUid"),
                ProductName = row.GetValue<string>("productName"),
                Quantity = row.GetValue<decimal>("quantity"),
                PendingOrderUid = row.GetValue<long>("pendingOrderUid"),
                TableStatusUid = row.GetValue<long>("tableStatusUid"),
                TableUid = row.GetValue<long>("tableUid"),
                AreaUid = row.GetValue<long>("areaUid"),
                TableName = row.GetValue<string>("tableName"),
                AreaName = row.GetValue<string>("areaName"),
                OpenTableTime = row.GetValue<DateTime>("openTableTime"),
                Status = row.GetValue<short>("status")
            };
            return result;
        }
    }
}
