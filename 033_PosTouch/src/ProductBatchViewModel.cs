/*
 * Serializable view record of one product batch: batch number, production and expiry dates, shelf
 * life, supplier and current stock. Nullable fields may be absent; nothing here derives expiry
 * from shelf life.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    internal class ProductBatchViewModel
    {
        public long uid { get; set; }

        public long productUid { get; set; }

        public string batchNO { get; set; }

        public DateTime? productionDate { get; set; }

        public int? shelfLife { get; set; }

        public string supplierName { get; set; }

        public decimal? currentStock { get; set; }

        public DateTime datetime { get; set; }

        public DateTime? expiryDate { get; set; }
    }
}
