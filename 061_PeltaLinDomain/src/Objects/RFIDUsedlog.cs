/*
 * Records one RFID use against a product and builds itself from a DataRow, optionally attaching
 * the full product parsed from that same row.
 */
using System;
using System.Data;

using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class RFIDUsedlog
    {
        public long Uid { get; set; }
        public long ProductUId { get; set; }
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public string RFID { get; set; }
        public int? RFIDCheckType { get; set; }
        public DateTime? CreatedTime { get; set; }

        public virtual Product Product { get; set; }

        #region 构建
        /// <summary>
        /// Reads fixed column names. RFIDCheckType uses a nullable read, while CreatedTime goes
        /// through a non-nullable DateTime read before being stored as DateTime?.
        /// </summary>
        internal static RFIDUsedlog Create(DataRow row)
        {
            return new RFIDUsedlog
            {
                Barcode = row.GetValue<string>("barcode"),
                CreatedTime = row.GetValue<DateTime>("createdTime"),
                ProductName = row.GetValue<string>("ProductName"),
                ProductUId = row.GetValue<long>("ProductUid"),
                RFID = row.GetValue<string>("RFID"),
                Uid = row.GetValue<long>("uId"),
                RFIDCheckType = row.GetNullableValue<int>("RFIDCheckType")
            };
        }

        internal static RFIDUsedlog CreateWithProduct(DataRow row)
        {
            var ret = Create(row);
            // Create must run first so that ProductUId is already filled from the "ProductUid"
            // column; without the overwrite below, the parsed product would carry no usable uId.
            ret.Product = Product.CreateProduct(row);
            //重写属性，查询语句的返回结果Product中的uid是空字符串。
            ret.Product.uId = ret.ProductUId;
            return ret;
        }
        #endregion
    }
}
