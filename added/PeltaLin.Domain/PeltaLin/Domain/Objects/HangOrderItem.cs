/*
 * Holds one hung-order line as settable properties with no logic of its own. Besides the
 * column-backed values it carries typed objects: the guider list, the product, the pass product
 * and the next-consumption reminder. Quantity and prices are decimals, so fractional amounts such
 * as 1.5 are kept exactly.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One line of a hung order (hangOrderItem table); the property names are its column names.
    /// Tags, Package, BatchCosts and DiscountTypes hold JSON text.
    /// </summary>
    public partial class HangOrderItem
    {
        public long UId { get; set; }
        public long HangOrderUId { get; set; }
        public decimal ManualDiscount { get; set; }
        public long ProductUId { get; set; }
        public decimal CurrPrice { get; set; }
        public decimal Quantity { get; set; }
        public string Remarks { get; set; }
        public string Tags { get; set; }
        public string Barcode { get; set; }
        public int Sort { get; set; }
        public long GroupUId { get; set; }
        public int Flag { get; set; }
        public DateTime? ServingTime { get; set; }
        public DateTime? ServingStartTime { get; set; }
        public bool DisableMergeAndSplit { get; set; }
        public string Package { get; set; }
        public long GroupBatchUId { get; set; }
        public decimal PromotionalPrice { get; set; }
        public decimal PromotionalMoney { get; set; }
        /// <summary>
        /// Unlike Tags, Package, BatchCosts and DiscountTypes, this reminder is held as an object
        /// rather than as JSON text.
        /// </summary>
        public TicketNextConsumptionReminder TicketItemNextConsumptionReminder { get; set; }
        public long BatchAddUid { get; set; }
        public string BatchCosts { get; set; }
        public string ProductPacking { get; set; }
        public decimal buyPassProductAvailableTimes { get; set; }
        public string DiscountTypes { get; set; }
        /// <summary>
        /// This is a single string here, while TicketItem keeps its tagWeighLogSns as a list of
        /// strings.
        /// </summary>
        public string StrTagWeighLogSns { get; set; }
        public List<SaleGuider> GuiderList { get; set; }
        public Product BelongProduct { get; set; }
        public PassProduct PassProduct { get; set; }
    }
}
