using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A stock flow document of the store API (stock in, transfer, return ...): its type number, its
    /// confirmation, the company it goes to, the document it follows and its product lines.
    /// </summary>
    [Serializable]
    public class StockFlow
    {
        public long id { get; set; }

        public long uid { get; set; }

        public long stockflowTypeNumber { get; set; }

        public int confirmed { get; set; }

        public DateTime confirmedTime { get; set; }

        public string remarks { get; set; }

        public string toUserCompany { get; set; }

        public StockFlow preStockFlow { get; set; }

        public List<StockFlowItem> items { get; set; }
    }

    /// <summary>
    /// A stock flow as the paged queries return it, with its lines.
    /// </summary>
    [Serializable]
    public class StockFlowDetail : StockFlow
    {
    }

    /// <summary>
    /// A product line of a stock flow: the quantities asked and actually booked (and their gift
    /// quantities), in the line's unit and in the base unit, with its prices and supplier.
    /// </summary>
    [Serializable]
    public class StockFlowItem
    {
        public long productUid { get; set; }

        public long? productUnitUid { get; set; }

        public string productName { get; set; }

        public string barcode { get; set; }

        public decimal actualQuantity { get; set; }

        public decimal actualGiftQuantity { get; set; }

        public decimal? unitQuantity { get; set; }

        public decimal? updateStock { get; set; }

        public decimal? giftBaseUnitQuantity { get; set; }

        public decimal? unitBuyPrice { get; set; }

        public decimal? buyPrice { get; set; }

        public decimal? sellPrice { get; set; }

        public long? supplierUid { get; set; }
    }
}
