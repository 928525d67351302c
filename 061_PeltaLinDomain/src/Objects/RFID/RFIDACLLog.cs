/*
 * RFIDACLLog is one RFID log row for a product at a door, including a warning flag and a count.
 * Create maps database columns onto readable property names, some of which do not match their
 * source column names.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects.RFID
{
    public class RFIDACLLog
    {
        public long ProductUId { get; set; }

        public string ProductName { get; set; }

        public string Barcode { get; set; }

        public string Color { get; set; }

        public string Size { get; set; }

        public string Spec { get; set; }

        public string SKU { get; set; }

        public bool IsWarnning { get; set; }

        public string RFID { get; set; }
        public DateTime CreatedTime { get; set; }

        public string Door { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Reads through GetValue, so missing or null columns follow that helper's rules. The
        /// generic columns map as follows: attribute1 to Color, attribute2 to Size, attribute5 to
        /// SKU, attribute6 to Spec, and FullBarcode to Barcode.
        /// </summary>
        internal static RFIDACLLog Create(DataRow row)
        {
            return new RFIDACLLog
            {
                Barcode = row.GetValue<string>("FullBarcode"),
                Door = row.GetValue<string>("door"),
                ProductName = row.GetValue<string>("name"),
                SKU = row.GetValue<string>("attribute5"),
                ProductUId = row.GetValue<long>("productUid"),
                CreatedTime = row.GetValue<DateTime>("createdDate"),
                IsWarnning = row.GetValue<bool>("isWarnning"),
                RFID = row.GetValue<string>("RFID"),
                Color = row.GetValue<string>("attribute1"),
                Size = row.GetValue<string>("attribute2"),
                Spec = row.GetValue<string>("attribute6"),
                Count = row.GetValue<int>("count"),
            };
        }
    }
}
