using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The meal standard (set meal) a ticket line belongs to, stored as JSON in the standardPackage
    /// column. Price is the package's system price for Qty packages; SellPrice, when above 0, is
    /// the price actually charged.
    /// </summary>
    [Serializable]
    public class TicketItemStandardPackage
    {
        public long GroupBatchUId { get; set; }
        /// <summary>The package's own uid (the meal standard gives it its group batch uid).</summary>
        public long Uid { get; set; }
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
        public decimal SellPrice { get; set; }
        public decimal OriginalAmount { get; set; }
        public string Name { get; set; }
        public long PromotionRuleUid { get; set; }
        public long PromotionComboGroupUId { get; set; }
    }
}
