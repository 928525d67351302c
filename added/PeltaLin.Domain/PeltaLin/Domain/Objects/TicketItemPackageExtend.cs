using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Extra data of a ticket line's combo package, kept in the package JSON: the combo quantity
    /// already ordered before (HistoryQuantity) and the total of the members' attribute surcharges,
    /// which print adds to the package price.
    /// </summary>
    [Serializable]
    public class TicketItemPackageExtend
    {
        public decimal HistoryQuantity { get; set; }
        public decimal ProductAttributesTotalAmount { get; set; }
    }
}
