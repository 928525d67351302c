/*
 * Serializable record with a barcode, product name, remark and a uid in preExistsProductUid, all
 * as plain auto-properties.
 */
using System;

namespace PosTouch
{
    [Serializable]
    public class SdkStockTakingUnExistsProduct
    {
        public string barcode { get; set; }

        public long preExistsProductUid { get; set; }

        public string productName { get; set; }

        public string remark { get; set; }
    }
}
