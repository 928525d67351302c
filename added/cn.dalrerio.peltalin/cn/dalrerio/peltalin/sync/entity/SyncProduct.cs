/*
 * Holds one row of the product table for SyncEntityConverter to fill by property name, without
 * regard to case.
 */
using System;

namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of the product table: the product fields the till keeps (the client's SyncProduct
    /// adds the barcode fields it derives itself).
    /// </summary>
    public class SyncProduct : Entity
    {
        public long uid { get; set; }
        public int userId { get; set; }
        public long categoryUid { get; set; }
        public long supplierUid { get; set; }
        public string name { get; set; }
        public string barcode { get; set; }
        public string pinyin { get; set; }
        /// <summary>
        /// Empty or missing text leaves these non-nullable prices and the stock at 0 after
        /// conversion, while the nullable prices below stay null.
        /// </summary>
        public decimal buyPrice { get; set; }
        public decimal sellPrice { get; set; }
        public decimal? sellPrice2 { get; set; }
        public decimal? customerPrice { get; set; }
        public decimal stock { get; set; }
        public decimal? maxStock { get; set; }
        public decimal? minStock { get; set; }
        /// <summary>
        /// Dates are parsed from text in the invariant culture by SyncEntityConverter.
        /// </summary>
        public DateTime? productionDate { get; set; }
        public int? shelfLife { get; set; }
        public string attribute1 { get; set; }
        public string attribute2 { get; set; }
        public string attribute3 { get; set; }
        public string attribute4 { get; set; }
        public string attribute5 { get; set; }
        public string attribute6 { get; set; }
        public string attribute7 { get; set; }
        public string attribute8 { get; set; }
        public string attribute9 { get; set; }
        public string attribute10 { get; set; }
        /// <summary>
        /// These flags are ints, not bools, so "1" is parsed as the number 1, and text such as
        /// "true" makes the conversion throw.
        /// </summary>
        public int isPoint { get; set; }
        public int isCustomerDiscount { get; set; }
        public int isGift { get; set; }
        public int isCaseProduct { get; set; }
        public int noStock { get; set; }
        public int enable { get; set; }
        public string description { get; set; }
        public DateTime? createdDatetime { get; set; }
        public DateTime? updatedDatetime { get; set; }
    }
}
